/*
 * String constants for item tooltips: three style names given to tooltip values, three section
 * headings that end in a <br> break so the text after them starts on a new line, and one label per
 * item stat. All are const, so C# copies their values into the code that uses them when that code
 * is compiled; a changed value reaches other assemblies only after they are rebuilt.
 */
using System;

namespace InterMsg
{
    /// <summary>Tooltip labels, and the style names (for makespan) of the tooltip's values.</summary>
    public class PromptString
    {
        /// <summary>
        /// These three are style names used as identifiers, not shown text, so a renamed value must
        /// still match the style it refers to.
        /// </summary>
        public const string cColorValueBaseNew = "i_value_base";
        public const string cColorValueAdv = "i_value_adv";
        public const string cColorStrongAndGem = "i_value_strong";

        public const string cTipBaseAttribute = "基础属性<br>";
        public const string cTipGemInaly = "宝石镶嵌<br>";
        public const string cTipItemDescription = "物品描述<br>";

        public const string cItemTipPower = "战斗力";
        public const string cItemTipNeedLevel = "需要等级";
        public const string cItemTipNum = "数量";
        public const string cItemTipDC = "物攻";
        public const string cItemTipMaxDC = "最大物攻";
        public const string cItemTipMC = "魔攻";
        public const string cItemTipMaxMC = "最大魔攻";
        public const string cItemTipSC = "道攻";
        public const string cItemTipMaxSC = "最大道攻";
        public const string cItemTipAC = "防御";
        public const string cItemTipMaxAC = "最大防御";
        public const string cItemTipMAC = "魔御";
        public const string cItemTipMaxMAC = "最大魔御";
        public const string cItemTipMaxHp = "生命";
        public const string cItemTipMaxMp = "魔法";
        public const string cItemTipLuck = "幸运";
        public const string cItemTipUnluck = "诅咒";
        public const string cItemTipAcc = "准确";
        public const string cItemTipDodge = "敏捷";
        public const string cItemCriteRate = "暴击率";
        public const string cItemTipMDodge = "魔法躲避";
        public const string cItemTipPosionDodge = "毒物躲避";
        public const string cItemTipHpRecover = "生命恢复";
        public const string cItemTipMPRecover = "魔法恢复";
        public const string cItemTipPosionRecover = "中毒恢复";
        public const string cItemTipVampireTrigger = "吸血几率";
        public const string cItemTipVampire = "吸血";
    }
}

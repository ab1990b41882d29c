using System;
using System.Collections.Generic;

namespace InterMsg
{
    public partial class InterClient
    {
        #region Item Tips

        /// <summary>
        /// 装备的Tip: the definition's tip (ItemTipGem), with the item's own stat lines
        /// ("Attribute"), strengthening and full-set upgrade ("Strong", when strong is set), 极品
        /// additions ("Jiping"), its set as the target wears it ("Suit") and its inlaid gems.
        /// </summary>
        private Dictionary<String, String> ItemTipEquipment(InterItem item, InterItemDef item_define, InterItem item_Icontrast, InterItemDef item_contrast, bool ChangeColor, bool sell_price, bool strong, int targetID)
        {
            Dictionary<String, String> nameDic = ItemTipGem(item_define, sell_price);
            string text = tip_make_equip_base(item, item_define, item_Icontrast, item_contrast, ChangeColor, targetID);
            nameDic["Attribute"] = text.Length > 0 ? PromptString.cTipBaseAttribute + text : "";
            nameDic["Strong"] = strong ? make_equipment_tips(item, item_define, targetID) : "";

            string[] names = { PromptString.cItemTipMaxDC, PromptString.cItemTipMaxMC, PromptString.cItemTipMaxSC, PromptString.cItemTipMaxAC,
                PromptString.cItemTipMaxMAC, PromptString.cItemTipMaxHp, PromptString.cItemTipMaxMp };
            int[] values = { item.mAddDC, item.mAddMC, item.mAddSC, item.mAddAC, item.mAddMAC, item.mAddHp, item.mAddMp };
            text = "";
            for (int i = 0; i < names.Length; i++)
            {
                text = tip_join(text, tip_make_equip_jiping_base(names[i], values[i]));
            }
            nameDic["Jiping"] = text;

            nameDic["Suit"] = tip_make_equip_suit(item_define, targetID);
            // ItemTipGem fills "Stone" only for equipment with sockets; the item shows its gems.
            if (nameDic["Stone"].Length > 0)
            {
                nameDic["Stone"] = PromptString.cTipGemInaly + tip_make_gem_star(item, item_define);
            }
            return nameDic;
        }

        /// <summary>消耗品的Tip: the definition's tip and how many the stack holds.</summary>
        private Dictionary<String, String> ItemTipDissipative(InterItem item, InterItemDef item_define, bool sell_price)
        {
            Dictionary<String, String> nameDic = ItemTipGem(item_define, sell_price);
            nameDic.Add("Num", PromptString.cItemTipNum + ":" + item.mNumber);
            return nameDic;
        }

        #endregion

        #region Tip helpers

        /// <summary>Wraps text in a span of the given style (a colour of the tip view).</summary>
        private string makespan(string style, string text)
        {
            return "<span class=\"" + style + "\">" + text + "</span>";
        }

        /// <summary>Adds a line with "&lt;br&gt;" between; empty lines add nothing.</summary>
        private string tip_join(string desp, string line)
        {
            if (desp.Length > 0 && line.Length > 0)
            {
                desp += "<br>";
            }
            return desp + line;
        }

        /// <summary>
        /// A range stat, "name:min-max", each end with its additions, and the upgrade as " +upd"
        /// in the strengthening colour. Empty when all of it is 0.
        /// </summary>
        private string tip_make_equip_base_base(string name, int min, int minAdd, int max, int maxAdd, int upd, string color)
        {
            if (min + minAdd <= 0 && max + maxAdd <= 0 && upd <= 0)
                return "";
            return name + ":" + makespan(color, (min + minAdd) + "-" + (max + maxAdd)) + tip_make_plus(upd, "");
        }

        /// <summary>
        /// A single stat, "name:value" with its addition and wash bonus and the unit, and the
        /// equip plus attribute as " +plus". Empty when nothing is above 0.
        /// </summary>
        private string tip_make_equip_base_adv(string color, string name, float value, int add, string unit, float plus, int wash)
        {
            float total = value + add + wash;
            if (total <= 0 && plus <= 0)
                return "";
            return name + ":" + makespan(color, total + unit) + tip_make_plus(plus, unit);
        }

        private string tip_make_plus(float plus, string unit)
        {
            return plus > 0 ? makespan(PromptString.cColorStrongAndGem, " +" + plus + unit) : "";
        }

        /// <summary>The range line, and how its max compares with the compared item's max.</summary>
        private string tip_make_equip_contrastColor(string name, int min, int minAdd, int max, int maxAdd, int upd, int contrastMax, string color)
        {
            string desp = tip_make_equip_base_base(name, min, minAdd, max, maxAdd, upd, color);
            return desp.Length > 0 ? desp + tip_make_contrast(max, contrastMax) : desp;
        }

        /// <summary>The single-stat line, and how its value compares with the compared item's.</summary>
        private string tip_make_equip_base_adv_contrastColor(string color, string name, float value, int add, float contrast, string unit, float plus, int wash)
        {
            string desp = tip_make_equip_base_adv(color, name, value, add, unit, plus, wash);
            return desp.Length > 0 ? desp + tip_make_contrast(value, contrast) : desp;
        }

        /// <summary>" ↑n" when better than the compared item, " ↓n" when worse, nothing when equal.</summary>
        private string tip_make_contrast(float value, float contrast)
        {
            if (value > contrast)
                return makespan("i_value_up", " ↑" + (value - contrast));
            if (value < contrast)
                return makespan("i_value_down", " ↓" + (contrast - value));
            return "";
        }

        /// <summary>A strengthening range line: the strengthened part and the full-set bonus.</summary>
        private string tip_make_equipment_base_base(string name, int strongMin, int addMin, int strongMax, int addMax, string color)
        {
            return tip_make_equip_base_base(name, strongMin, addMin, strongMax, addMax, 0, color);
        }

        /// <summary>A strengthening single-stat line.</summary>
        private string tip_make_equipment_base_adv(string color, string name, int strong, int add, string unit, int plus, int wash)
        {
            return tip_make_equip_base_adv(color, name, strong, add, unit, plus, wash);
        }

        /// <summary>The item's extra points for one attribute (InterItem.mPlusAttr), 0 when it has none.</summary>
        private int get_equip_plus_attr(InterItem item, InterItemDef item_define, string attr)
        {
            int value;
            return item.mPlusAttr.TryGetValue(attr, out value) ? value : 0;
        }

        /// <summary>
        /// The level the item needs. With self it is "i_need_fail" while the main character is
        /// below it. Empty when the item needs no level.
        /// </summary>
        private string tip_make_need(InterItem item, InterItemDef item_define, bool self)
        {
            if (item_define.mNeedLevel <= 0)
                return "";
            string style = (self && mMainCharacter.mLevel < item_define.mNeedLevel) ? "i_need_fail" : "i_need_ok";
            return makespan(style, PromptString.cItemTipNeedLevel + ":" + item_define.mNeedLevel);
        }

        /// <summary>What a consumable restores; empty for other items.</summary>
        private string tip_make_dissipative1(InterItemDef item_define)
        {
            if (!InterItemDef.IsDissipative(item_define.mTypeID))
                return "";
            return tip_join(tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipHpRecover, item_define.mHpRecover, 0, "", 0, 0),
                tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMPRecover, item_define.mMpRecover, 0, "", 0, 0));
        }

        /// <summary>One star per socket: filled for each inlaid gem, hollow for the free ones.</summary>
        private string tip_make_gem_star(InterItem item, InterItemDef item_define)
        {
            if (item_define.mHoleNum <= 0)
                return "";
            int gems = item == null ? 0 : item.mGemCount;
            return makespan(PromptString.cColorStrongAndGem, new string('★', gems)) + makespan("i_gray", new string('☆', item_define.mHoleNum - gems));
        }

        private string tip_make_desp(InterItemDef item_define)
        {
            return item_define.mDesp ?? "";
        }

        #endregion
    }
}

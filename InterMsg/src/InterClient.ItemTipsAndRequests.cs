/*
 * Builds the rich-text item tooltips and sends a set of client requests to the server. Tooltip
 * text uses bracketed color tags closed by "[-]" and joins lines with "<br>". ItemTip picks a
 * builder by item type: the definition-only path fills a dictionary of named sections, and
 * make_equipment_tips adds a share of each base stat to the item's strengthened values, with that
 * share coming from GetCompleteUpgradePercent. Each request method starts a message with BuildBA,
 * writes its fields in a fixed order and passes it to SendMsg. Incoming notifications are split
 * into string arrays and forwarded through InterClientEvent, and the socket helpers handle
 * reading, send completion and closing under sendMutex.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace InterMsg
{
    public partial class InterClient
    {
        /// <summary>
        /// Builds the stat lines for an equipped item, adding to each strengthened value a share of
        /// the definition's base value scaled by the whole-set upgrade percent, then appends one
        /// line about the set upgrade bonus. The upgrade count and item collection come from the
        /// main character when targetID is its own ID or -1, or from the map's mini ghost when
        /// targetID names another creature.
        /// </summary>
        private String make_equipment_tips(InterItem item, InterItemDef item_define, int targetID)
        {
            String line = "";
            String tip = "";

            int upCount = 0;
            InterGhost ghost = null;
            Dictionary<object, object> itemlist = new Dictionary<object, object>();

            // For the main character, upCount is set only when the item's position is negative and
            // it is neither a yuan shen nor a mount item. Otherwise upCount stays 0 and the bonus
            // percent is 0.
            if (targetID == mMainCharacter.mID || targetID == -1)
            {
                //自己的装备
                if (item.mPosition < 0 && !InterItemDef.IsYuanShenEquip(item.mTypeID) && !InterItemDef.IsMountEquip(item.mTypeID))
                    upCount = mMainCharacter.mUpgradeCount;
                ghost = mMainCharacter;
                itemlist = ((InterCharacter)ghost).mItems;
            }
            else
            {
                //精灵或怪物的装备
                lock (mMap.mMiniGhosts)
                {
                    // If the target is not in the map, upCount stays 0 and itemlist stays empty.
                    if (mMap.mMiniGhosts.ContainsKey((uint)targetID))
                    {
                        // Both the ContainsKey check and the fetch happen inside the lock, so
                        // other code that locks the same dictionary cannot remove the entry
                        // between them. If the ID is missing, upCount stays 0 and itemlist stays
                        // an empty dictionary.
                        ghost = mMap.mMiniGhosts[(uint)targetID];
                        upCount = ghost.mUpgradeCount;
                        itemlist = ghost.mInfoItems;
                    }
                }
            }

            // The same percent scales every base stat below and is printed in the activated bonus
            // line. For example, a percent of 0.05 turns a base DC of 40 into an extra 2 in the DC
            // line, and the line text shows 5%.
            float percent = GetCompleteUpgradePercent(upCount);

            //守护
            line = tip_make_equipment_base_base(PromptString.cItemTipDC, 
                item.mStrongDc, make_equipment_add(item_define.mDC, percent), item.mStrongDcMax, make_equipment_add(item_define.mDCMax, percent), PromptString.cColorStrongAndGem);
            // The join pattern repeats for every stat: a line is added only when the builder
            // returned text, and "<br>" goes in only when tip already has text. With DC empty, MC
            // "a" and SC "b", the result is "a<br>b", with no leading or doubled breaks.
            if (line.Length > 0)
            {
                if (tip.Length > 0)
                {
                    tip = tip + "<br>";
                }
                tip = tip + line;
            }
            //魔防
            line = tip_make_equipment_base_base(PromptString.cItemTipMC,
                item.mStrongMc, make_equipment_add(item_define.mMC, percent), item.mStrongMcMax, make_equipment_add(item_define.mMCMax, percent), PromptString.cColorStrongAndGem);
            if (line.Length > 0)
            {
                if (tip.Length > 0)
                {
                    tip = tip + "<br>";
                }
                tip = tip + line;
            }
            //道术
            line = tip_make_equipment_base_base(PromptString.cItemTipSC,
                item.mStrongSc, make_equipment_add(item_define.mSC, percent), item.mStrongScMax, make_equipment_add(item_define.mSCMax, percent), PromptString.cColorStrongAndGem);
            if (line.Length > 0)
            {
                if (tip.Length > 0)
                {
                    tip = tip + "<br>";
                }
                tip = tip + line;
            }
            //生命
            line = tip_make_equipment_base_adv(PromptString.cColorStrongAndGem, PromptString.cItemTipMaxHp, item.mStrongHp, make_equipment_add(item_define.mMaxHp, percent), "", 0, 0);
            if (line.Length > 0)
            {
                if (tip.Length > 0)
                {
                    tip = tip + "<br>";
                }
                tip = tip + line;
            }
            //魔法
            line = tip_make_equipment_base_adv(PromptString.cColorStrongAndGem, PromptString.cItemTipMaxMp, item.mStrongMp, make_equipment_add(item_define.mMaxMp, percent), "", 0, 0);
            if (line.Length > 0)
            {
                if (tip.Length > 0)
                {
                    tip = tip + "<br>";
                }
                tip = tip + line;
            }
            //防御
            line = tip_make_equipment_base_base(PromptString.cItemTipAC,
                item.mStrongAc, make_equipment_add(item_define.mAC, percent), item.mStrongAcMax, make_equipment_add(item_define.mACMax, percent), PromptString.cColorStrongAndGem);
            if (line.Length > 0)
            {
                if (tip.Length > 0)
                {
                    tip = tip + "<br>";
                }
                tip = tip + line;
            }
            //魔御
            line = tip_make_equipment_base_base(PromptString.cItemTipMAC,
                item.mStrongMac, make_equipment_add(item_define.mMAC, percent), item.mStrongMacMax, make_equipment_add(item_define.mMACMax, percent), PromptString.cColorStrongAndGem);
            if (line.Length > 0)
            {
                if (tip.Length > 0)
                {
                    tip = tip + "<br>";
                }
                tip = tip + line;
            }

            //升级加成属性
            if (upCount >= 6)
                tip = tip + "<br>[f29e0e]全身+" + upCount + "加成" + percent * 100.0f + "%属性已激活[-]";
            else
            {
                //身上除去武器，腰带的其它装备
                if (item.mPosition >= 0 || InterItemDef.IsYuanShenEquip(item.mTypeID) || InterItemDef.IsMountEquip(item.mTypeID))
                    return tip;
                else
                {
                    // This branch runs only when upCount is below 6 and the item passed the
                    // position and type check above. In that case the bonus is shown greyed out as
                    // not yet active, using the best level the worn items could qualify for.
                    Dictionary<int, int> countList = new Dictionary<int, int>();
                    // The item collection is locked for the whole scan, so code that locks the
                    // same collection cannot change it mid-enumeration.
                    lock (itemlist)
                    {
                        foreach (KeyValuePair<object, object> kp in itemlist)
                        {
                            // Keys must be boxed ints, because any other key type throws on this
                            // cast. Only the listed negative keys are counted, and their values
                            // must be InterItem.
                            switch ((int)kp.Key)
                            {
                                case -22:
                                case -20:
                                case -18:
                                case -14:
                                case -13:
                                case -12:
                                case -11:
                                case -10:
                                case -8:
                                case -6:
                                case -4:
                                    InterItem b = (InterItem)kp.Value;
                                    // Only items upgraded above 6 are counted, grouped by their
                                    // exact upgrade level. For example, three items at +8 and two
                                    // at +9 give {8:3, 9:2}.
                                    if (b.mUpgradeCount > 6)
                                    {
                                        if (countList.ContainsKey(b.mUpgradeCount))
                                            countList[b.mUpgradeCount] = countList[b.mUpgradeCount] + 1;
                                        else
                                            countList.Add(b.mUpgradeCount, 1);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        
                    }
                    // maxCount starts at 6 and moves up to any level above the current maximum
                    // that at least 5 items share. Because it only moves upward, the result is the
                    // largest qualifying level whatever the dictionary order. For example, {7:5,
                    // 9:6, 10:2} gives 9, and {8:3, 9:2} leaves 6.
                    int maxCount = 6;
                    foreach (KeyValuePair<int, int> kp in countList)
                    {
                        if (kp.Key > maxCount)
                        {
                            if (kp.Value >= 5)
                            {
                                maxCount = kp.Key;
                            }
                        }
                    }
                    // The percent is recalculated for the level being shown, so the greyed line
                    // states that level's bonus rather than the bonus for upCount.
                    percent = GetCompleteUpgradePercent(maxCount);

                    tip = tip + "<br>[666666]全身+" + maxCount + "加成" + percent * 100.0f + "%属性未激活[-]";
                }
 
            }


            // On this path tip holds the seven stat lines plus exactly one bonus line.
            return tip;
        }

        /// <summary>
        /// Converts a base stat into the extra amount given by the upgrade percent, truncating
        /// toward zero except for tiny positive results.
        /// </summary>
        private int make_equipment_add(int define, float percent)
        {
            int result = 0;
            float temp = define * percent;
            // A positive product below 1 is rounded up to 1, so small stats still show a gain. For
            // example, 3 × 0.05 = 0.15 becomes 1, while 50 × 0.05 = 2.5 becomes 2. A zero product
            // gives 0.
            if (temp < 1 && temp > 0)
                result = (int)System.Math.Ceiling(temp);
            else
                result = (int)temp;
            return result;
        }

        #region Item Tips

        /// <summary>
        /// Builds the sectioned tooltip from the item definition alone, with no item instance. It
        /// returns a dictionary keyed Name, Need, Dissipative, Power, Attribute, Suit, ShenQi,
        /// Stone and Desp. Every key except Power is always present, possibly with an empty value.
        /// entry is reset to "" before each section, so no section carries text into the next.
        /// </summary>
        private Dictionary<String, String> ItemTipGem(InterItemDef item_define, bool sell_price)
        {
            Dictionary<String, String> nameDic = new Dictionary<string, string>();
            string entry = "";
            string part = "";

            entry += item_define.mName;
            // Qualities 1 to 5 wrap the name in a color tag. Any other quality leaves the name
            // uncolored.
            switch (item_define.mQuality)
            {
                case 1:
                    {
                        entry = "[00b1ff]" + entry + "[-]";
                        break;
                    }
                case 2:
                    {
                        entry = "[f100ff]" + entry + "[-]";
                        break;
                    }
                case 3:
                    {
                        entry = "[fffa00]" + entry + "[-]";
                        break;
                    }
                case 4:
                    {
                        entry = "[ff8400]" + entry + "[-]";
                        break;
                    }
                case 5:
                    {
                        entry = "[ff0000]" + entry + "[-]";
                        break;
                    }
            }
            nameDic.Add("Name", entry);
            entry = "";
            part = tip_make_need(null, item_define, true);
            if (part.Length > 0)
            {
                entry = entry + part;
            }
            nameDic.Add("Need", entry);
            entry = "";
            part = tip_make_dissipative1(item_define);
            if (part.Length > 0)
            {
                entry = entry + part;
            }
            nameDic.Add("Dissipative", entry);
            entry = "";
            // The Power key is added only when the definition has a positive value. Callers
            // reading the dictionary must not assume this key exists.
            if (item_define.mComatEffectiveness > 0)
            {
                part = PromptString.cItemTipPower + ":" + item_define.mComatEffectiveness;
                if (part.Length > 0)
                {
                    entry = entry + part;
                }
                nameDic.Add("Power", entry);
                entry = "";
            }
            part = make_gem_base_tip(item_define);
            if (part.Length > 0)
            {
                entry = entry + PromptString.cTipBaseAttribute + part;
            }
            nameDic.Add("Attribute", entry);
            entry = "";
            part = tip_make_equip_suit(item_define, -1);
            if (part.Length > 0)
            {
                entry = entry + part;
            }
            nameDic.Add("Suit", entry);
            entry = "";
            part = tip_make_equip_ShenQi(item_define);
            if (part.Length > 0)
            {
                entry = entry + part;
            }
            nameDic.Add("ShenQi", entry);
            entry = "";
            // Gem slot text is built only for equipment that is not magic equipment, a gemstone or
            // a yuan shen item. For anything else, Stone maps to "".
            if ((InterItemDef.IsEquipment(item_define.mTypeID)) &&
                (!InterItemDef.IsMagicEquipment(item_define.mTypeID)) && (!InterItemDef.IsGemStone(item_define.mTypeID))
                && !InterItemDef.IsYuanShenEquip(item_define.mTypeID))
            {
                part = tip_make_gem_star(null, item_define);
                if (part.Length > 0)
                {
                    entry = entry + PromptString.cTipGemInaly + part;
                }
            }
            nameDic.Add("Stone", entry);

            entry = "";
            part = tip_make_desp(item_define);
            if (part.Length > 0)
            {
                entry = entry + PromptString.cTipItemDescription + part + "  ";
            }
            // Desp always ends with "<br>", even when the description is empty.
            entry = entry + "<br>";
            nameDic.Add("Desp", entry);

            return nameDic;
        }

        /// <summary>
        /// Produces the base attribute lines from definition values only, passing 0 for every
        /// strengthened value. It returns "" for anything that is neither equipment nor shenqi, or
        /// that is magic equipment. Lines are joined with "&lt;br&gt;" the same way as in
        /// make_equipment_tips.
        /// </summary>
        private string make_gem_base_tip(InterItemDef item_define)
        {
            string line = "";
            string tip = "";
            //1.装备基本属性
            if ((InterItemDef.IsEquipment(item_define.mTypeID) || InterItemDef.Isshenqi(item_define.mTypeID)) && (!InterItemDef.IsMagicEquipment(item_define.mTypeID)))
            {
                //守护
                line = tip_make_equip_base_base(PromptString.cItemTipDC, item_define.mDC, 0, item_define.mDCMax, 0, 0, PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //魔防
                line = tip_make_equip_base_base(PromptString.cItemTipMC, item_define.mMC, 0, item_define.mMCMax, 0, 0, PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //道术
                line = tip_make_equip_base_base(PromptString.cItemTipSC, item_define.mSC, 0, item_define.mSCMax, 0, 0, PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //生命
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMaxHp, item_define.mMaxHp, 0, "", 0, 0);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //魔法
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMaxMp, item_define.mMaxMp, 0, "", 0, 0);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //防御
                line = tip_make_equip_base_base(PromptString.cItemTipAC, item_define.mAC, 0, item_define.mACMax, 0, 0, PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //魔御
                line = tip_make_equip_base_base(PromptString.cItemTipMAC, item_define.mMAC, 0, item_define.mMACMax, 0, 0, PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //准确
                line = tip_make_equip_base_adv(PromptString.cColorValueAdv, PromptString.cItemTipAcc, item_define.mAccuracy, 0, "", 0, 0);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //敏捷
                line = tip_make_equip_base_adv(PromptString.cColorValueAdv, PromptString.cItemTipDodge, item_define.mDodge, 0, "", 0, 0);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //暴击率
                line = tip_make_equip_base_adv(PromptString.cColorValueAdv, PromptString.cItemCriteRate, item_define.mCritRate, 0, "", 0, 0);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //魔法躲避
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMDodge, ((item_define.mAntiMagic / mMaxMagicAnti) * 100), 0, "%", 0, 0);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //毒躲
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipPosionDodge, item_define.mAntiPoison * 10, 0, "%", 0, 0);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //生命恢复
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipHpRecover, item_define.mHpRecover, 0, "%", 0, 0);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //魔法恢复
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMPRecover, item_define.mMpRecover, 0, "%", 0, 0);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
                //减毒
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipPosionRecover, item_define.mPoisonRecover, 0, "%", 0, 0);
                if (line.Length > 0)
                {
                    if (tip.Length > 0)
                    {
                        tip = tip + "<br>";
                    }
                    tip = tip + line;
                }
            }
            return tip;
        }
        /// <summary>
        /// 装备、项链、戒指、手镯、装饰品的Tip
        /// </summary>
        /// <param name="targetID">当前目标ID</param>
        public Dictionary<String, String> ItemTip(InterItem item, InterItemDef item_define, InterItem item_Icontrast, InterItemDef item_contrast, bool ChangeColor, bool sell_price, bool strong, int targetID = -1)
        {
            // Dispatch order matters. A null item takes the definition-only path, and consumables
            // are checked before gems and equipment. Item types matched by no branch return null,
            // so callers must handle a null dictionary.
            if (item == null)
            {
                return ItemTipGem(item_define, sell_price);
            }
            else if (InterItemDef.IsDissipative(item.mTypeID))
            {
                return ItemTipDissipative(item, item_define, sell_price);
            }
            else if (InterItemDef.IsGemStone(item.mTypeID) ||
                InterItemDef.IsEquipment(item.mTypeID) ||
                InterItemDef.IsWingEquip(item.mTypeID) ||
                InterItemDef.Isshenqi(item.mTypeID))
            {
                return ItemTipEquipment(item, item_define, item_Icontrast, item_contrast, ChangeColor, sell_price, strong, targetID);
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Each request below follows the same pattern: BuildBA starts a message for the given ID,
        /// the arguments are written in the listed order, and SendMsg sends it. The write order is
        /// the wire layout, so reordering or adding writes changes what the receiver reads.
        /// </summary>
        public void ActGuildMasterAuth(int type_id)
        {
            ByteArray ba = BuildBA(14194);
            ba.writeInt(type_id);
            SendMsg(ba);
        }

        public void Donate(int type_id)
        {
            ByteArray ba = BuildBA(16259);
            ba.writeInt(type_id);
            SendMsg(ba);
        }

        public void GetVipinfo(int level)
        {
            ByteArray ba = BuildBA(16262);
            ba.writeInt(level);
            SendMsg(ba);
        }

        public void GetVipGift()
        {
            ByteArray ba = BuildBA(16264);
            SendMsg(ba);
        }

        public void ReqUseItemGetBind()
        {
            ByteArray ba = BuildBA(14871);
            SendMsg(ba);
        }

        public void ReqOpenPanel(int id)
        {
            ByteArray ba = BuildBA(16234);
            ba.writeInt(id);
            SendMsg(ba);
        }

        public void GetDailySignGift()
        {
            ByteArray ba = BuildBA(16292);
            SendMsg(ba);
        }

        /// <summary>
        /// The four ints are written as type, pos, priceType, priceNum.
        /// </summary>
        public void ChangeConsignSellStatus(int type, int pos, int priceType, int priceNum)
        {
            ByteArray ba = BuildBA(16293);
            ba.writeInt(type);
            ba.writeInt(pos);
            ba.writeInt(priceType);
            ba.writeInt(priceNum);
            SendMsg(ba);
        }

        public void ReqConsignBuyItem(int itemid1, int itemid2)
        {
            ByteArray ba = BuildBA(16297);
            ba.writeInt(itemid1);
            ba.writeInt(itemid2);
            SendMsg(ba);
        }

        public void ReqGetConsignMoney()
        {
            ByteArray ba = BuildBA(16299);
            SendMsg(ba);
        }

        /// <summary>
        /// The two strings go through writeString between the int fields, so their encoding and
        /// position are part of the layout.
        /// </summary>
        public void ReqGetConsignBuyInfo(int search_type, int page, string itemName, string consignerName, int moneyType, int sortType)
        {
            ByteArray ba = BuildBA(16295);
            ba.writeInt(search_type);
            ba.writeInt(page);
            writeString(ba, itemName);
            writeString(ba, consignerName);
            ba.writeInt(moneyType);
            ba.writeInt(sortType);
            SendMsg(ba);
        }
        public void OneWorldDirectFly(int srcid, int x, int y, int dir)
        {
            ByteArray ba = BuildBA(16260);
            ba.writeInt(srcid);
            ba.writeInt(x);
            ba.writeInt(y);
            ba.writeInt(dir);
            SendMsg(ba);
        }
        /// <summary>
        /// The cached guild goods are cleared under their lock before the request is sent, so
        /// entries from an earlier page are not mixed into the new page's contents.
        /// </summary>
        public void ReqGuildShop(int page)
        {
            lock (mMainCharacter.mGuildGoods)
            {
                mMainCharacter.mGuildGoods.Clear();
            }
            ByteArray ba = BuildBA(16337);
            ba.writeInt(page);
            SendMsg(ba);
        }

        /// <summary>
        /// Sends eight ints in the parameter order shown.
        /// </summary>
        public void ReqFast(int postion, int autoUseProtectionProb, int autoBuyProtectionProb, int UpgradeTime, int limitUseGold, int limitUseVcoin, int limitUseUpgradeItem, int limitUseProtectionItem)
        {
            ByteArray ba = BuildBA(16342);
            ba.writeInt(postion);
            ba.writeInt(autoUseProtectionProb);
            ba.writeInt(autoBuyProtectionProb);
            ba.writeInt(UpgradeTime);
            ba.writeInt(limitUseGold);
            ba.writeInt(limitUseVcoin);
            ba.writeInt(limitUseUpgradeItem);
            ba.writeInt(limitUseProtectionItem);
            SendMsg(ba);
        }
        public void GuildBuy(int page, int index, int num)
        {
            ByteArray ba = BuildBA(16341);
            ba.writeInt(page);
            ba.writeInt(index);
            ba.writeInt(num);
            SendMsg(ba);
        }
        public void MainPlayerLocalPosition(int pos_x, int pos_y, int dir)
        {
            ByteArray ba = BuildBA(16358);
            ba.writeInt(pos_x);
            ba.writeInt(pos_y);
            ba.writeInt(dir);
            SendMsg(ba);
        }
        public void DivideItem(int Pos, int divide_num)
        {
            ByteArray ba = BuildBA(16360);
            ba.writeInt(Pos);
            ba.writeInt(divide_num);
            SendMsg(ba);
        }
        public void OpenMail()
        {
            ByteArray ba = BuildBA(16363);
            SendMsg(ba);
        }
        public void GetMailTitle(int index)
        {
            ByteArray ba = BuildBA(16365);
            ba.writeInt(index);
            SendMsg(ba);
        }
        public void GetMailData(int index)
        {
            ByteArray ba = BuildBA(16367);
            ba.writeInt(index);
            SendMsg(ba);
        }
        public void GetMailItem(int index)
        {
            ByteArray ba = BuildBA(16369);
            ba.writeInt(index);
            SendMsg(ba);
        }
        public void OperatorMount(int Operator, int IndexId, int TypeId)
        {
            ByteArray ba = BuildBA(16375);
            ba.writeInt(Operator);
            ba.writeInt(IndexId);
            ba.writeInt(TypeId);
            SendMsg(ba);
        }
        public void GetMountDesp(int TypeId)
        {
            ByteArray ba = BuildBA(16378);
            ba.writeInt(TypeId);
            SendMsg(ba);
        }
        public void FastTeam(string target_name)
        {
            ByteArray ba = BuildBA(16371);
            writeString(ba, target_name);
            SendMsg(ba);
        }
        #region 1.5 END
        /// <summary> 装备升级属性</summary>
        public void netNotifyItemStrongInfo(ByteArray msg)
        {
            string data = readString(msg);

            // The payload is a single string of records separated by ';', with fields separated by
            // ','. Each record becomes a string[] in the list. For example, "1,2;3" gives
            // [["1","2"],["3"]]. An empty string gives one record holding one empty field, because
            // Split never returns an empty array.
            string[] maps = data.Split(';');
            List<object> mapList = new List<object>();
            for (int i = 0; i < maps.Length; i++)
            {
                mapList.Add(maps[i].Split(','));
            }
            Dictionary<object, object> param = new Dictionary<object, object>();
            param.Add("info", mapList);
            InterClientEvent.Call_NOTIFY_ITEM_STRONG_INFO(param);
        }
        /// <summary> 宝石属性</summary>
        public void netNotifyGemFusionInfo(ByteArray msg)
        {
            string data = readString(msg);

            // The format and parsing are the same as in netNotifyItemStrongInfo; only the event
            // raised differs.
            string[] maps = data.Split(';');
            List<object> mapList = new List<object>();
            for (int i = 0; i < maps.Length; i++)
            {
                mapList.Add(maps[i].Split(','));
            }
            Dictionary<object, object> param = new Dictionary<object, object>();
            param.Add("info", mapList);
            InterClientEvent.Call_NOTIFY_GEM_FUSION_INFO(param);
        }

        public void netNotifyShowGiftList(ByteArray msg)
        {
            Dictionary<object, object> param = new Dictionary<object, object>();
            // Fields must be read in this order: an int, a string, then an int.
            int type = msg.readInt();
            string item_name = readString(msg);
            int state = msg.readInt();

            string[] maps = item_name.Split(',');
            // GetItemDesp is called for each comma-separated name before the event is raised. The
            // event itself receives the unsplit string under "itemname".
            for (int i = 0; i < maps.Length; i++)
            {
                GetItemDesp(0, maps[i], 1);
            }
            param.Add("type", type);
            param.Add("itemname", item_name);
            param.Add("stat", state);

            InterClientEvent.Call_NOTIFY_SHOW_GIFT_LIST(param);
        }

        #endregion


        #region Socket Send&Resv
        /// <summary>
        /// Receives at most byteCount bytes: it allocates byteCount bytes when enough are buffered,
        /// and otherwise only what Available reports. Callers must check the returned length,
        /// because it can be shorter than requested.
        /// </summary>
        private byte[] readByteBySocket(System.Net.Sockets.Socket socket, int byteCount)
        {
            byte[] recvByte;
            if (socket != null && socket.Available >= byteCount)
            {
                recvByte = new byte[byteCount];
            }
            else
            {
                recvByte = new byte[socket.Available];
            }
            socket.Receive(recvByte);
            return recvByte;
        }


        /// <summary>
        /// 异步发送消息 在发送完成时，执行此回调函数。通过回调函数可以得知每次通过Send向异步 Socket 发送了多少字节。
        /// </summary>
        /// <param name="asyncSend">一个 IAsyncResult ，它存储有关异步操作的状态信息。</param>
        private void sendCallback(IAsyncResult asyncSend)
        {
            try
            {
                // EndSend completes the asynchronous send started with this socket as its state
                // object. Any exception raised there is reported as a disconnect tagged
                // "sendCallback" rather than being rethrown on the callback thread.
                Socket socketSend = (Socket)asyncSend.AsyncState;
                socketSend.EndSend(asyncSend);
            }
            catch (Exception  )
            {
                InterClientEvent.Call_NOTIFY_DISCONNECT("sendCallback");
            }
        }
        #endregion


        #region 断开

        /// <summary>断开监听服务器</summary>
        public void Closed()
        {
            // sendMutex serialises closing with any other code that holds the same mutex.
            // Exceptions from Close are swallowed, and mSock is set to null after a successful
            // close.
            sendMutex.WaitOne();
            try
            {
                if (mSock != null)
                {
                    mSock.Close();
                }
                mSock = null;
            }
            catch
            {

            }
            sendMutex.ReleaseMutex();
        }

        /// <summary>全装等级完成度</summary>
        public float GetCompleteUpgradePercent(int upgradeCount)
        {
            float percent = 0;
            // The table index is upgradeCount minus mUpstoneSuitSetMinLevel, and entries are
            // stored as parts per 10000. For example, with a minimum of 6 and a table entry of 500
            // at index 0, a count of 6 returns 0.05. Counts below the minimum, or beyond the end
            // of the table, return 0.
            if (upgradeCount >= mUpstoneSuitSetMinLevel && mStrongData.Count > upgradeCount - mUpstoneSuitSetMinLevel)
                percent = mStrongData[upgradeCount - mUpstoneSuitSetMinLevel] / 10000.0f;

            return percent;
        }

        #endregion
    }
}

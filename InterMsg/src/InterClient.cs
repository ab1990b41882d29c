/*
 * Builds the HTML-like text for equipment tooltips: the stat block of an item, optionally compared
 * against another item, the item's extra description text, set-bonus listings, and a single bonus
 * line. The stat builder picks a wash/pray bonus from one of two field pairs on the item,
 * depending on whose item it is, then appends each stat line from the helper formatters, joined by
 * "<br>". The set builder counts how many pieces of the same set the main character, or a ghost on
 * the current map found by targetId, has in a fixed list of equipment slots. That count decides
 * which bonus tiers show as active. For fashion sets it also lists the pieces, filtered by gender
 * and highlighted when worn. The methods share client state: mMainCharacter, mMap.mMiniGhosts,
 * mItemDesp2, mSuitSetDesp and mMaxMagicAnti.
 */
using System;
using System.Collections.Generic;

namespace InterMsg
{
	public partial class InterClient
    {
        /// <summary>
        /// Returns the stat section of an equipment tooltip as lines joined by "&lt;br&gt;", or ""
        /// when every helper returns an empty line. targetId equal to the main character's ID, or
        /// -1, means the viewer's own item. Any other ID selects the second set of wash/pray
        /// fields. The contrast item and definition are read only in comparison mode.
        /// </summary>
        private string tip_make_equip_base(InterItem item, InterItemDef item_define,
                                    InterItem item_Icontrast, InterItemDef item_define_contrast, bool ChangeColor, int targetId)
        {
            string desp = "";
            string line = "";
            int LuckTemp = 0;
            // Holders for the wash/pray bonus. At most one of them is set, by the flag switch
            // below. The rest stay 0, so they add nothing to the lines they are passed to. The
            // ...Temp values go in beside each stat's base minimum (mDC, mAC, ...). The ...Adj
            // values are added to the item's own bonus beside the maximum.
            int AddDCTemp = 0;
            int AddMCTemp = 0;
            int AddSCTemp = 0;
            int ACTemp = 0;
            int MACTemp = 0;
            int MaxHpTemp = 0;
            int MaxMpTemp = 0;
            int mAddDCAdj = 0;
            int mAddMCAdj = 0;
            int mAddSCAdj = 0;
            int mAddACAdj = 0;
            int mAddMACAdj = 0;
            int mAddMaxHpAdd = 0;
            int mAddMaxMpAdd = 0;

            // The own-character path reads mWashPrayflags/mWashPrayAdd, and the other path reads
            // washprayflags/washprayadd, with the same flag mapping. Even flags 0–8 feed the
            // minimum-side value of DC, MC, SC, AC and MAC, odd flags 1–9 feed the maximum-side
            // adjustment, and 10/11 feed MaxHp/MaxMp. Example: flag 3 with add 5 gives mAddMCAdj =
            // 5, so the MC line receives item.mAddMC + 5. A flag outside 0–11 leaves every bonus
            // at 0.
            if (targetId == mMainCharacter.mID || targetId == -1)
            {
                switch (item.mWashPrayflags)
                {
                    case 0:
                        AddDCTemp = item.mWashPrayAdd;
                        break;
                    case 1:
                        mAddDCAdj = item.mWashPrayAdd;
                        break;
                    case 2:
                        AddMCTemp = item.mWashPrayAdd;
                        break;
                    case 3:
                        mAddMCAdj = item.mWashPrayAdd;
                        break;
                    case 4:
                        AddSCTemp = item.mWashPrayAdd;
                        break;
                    case 5:
                        mAddSCAdj = item.mWashPrayAdd;
                        break;
                    case 6:
                        ACTemp = item.mWashPrayAdd;
                        break;
                    case 7:
                        mAddACAdj = item.mWashPrayAdd;
                        break;
                    case 8:
                        MACTemp = item.mWashPrayAdd;
                        break;
                    case 9:
                        mAddMACAdj = item.mWashPrayAdd;
                        break;
                    case 10:
                        MaxHpTemp = item.mWashPrayAdd;
                        break;
                    case 11:
                        MaxMpTemp = item.mWashPrayAdd;
                        break;
                }
            }
            else
            {
                switch (item.washprayflags)
                {
                    case 0:
                        AddDCTemp = item.washprayadd;
                        break;
                    case 1:
                        mAddDCAdj = item.washprayadd;
                        break;
                    case 2:
                        AddMCTemp = item.washprayadd;
                        break;
                    case 3:
                        mAddMCAdj = item.washprayadd;
                        break;
                    case 4:
                        AddSCTemp = item.washprayadd;
                        break;
                    case 5:
                        mAddSCAdj = item.washprayadd;
                        break;
                    case 6:
                        ACTemp = item.washprayadd;
                        break;
                    case 7:
                        mAddACAdj = item.washprayadd;
                        break;
                    case 8:
                        MACTemp = item.washprayadd;
                        break;
                    case 9:
                        mAddMACAdj = item.washprayadd;
                        break;
                    case 10:
                        MaxHpTemp = item.washprayadd;
                        break;
                    case 11:
                        MaxMpTemp = item.washprayadd;
                        break;
                }

            }

            // Comparison mode needs ChangeColor and both contrast objects. If either contrast
            // object is null, the plain branch below runs even when ChangeColor is true, so no
            // contrast field is read through a null reference.
            if (ChangeColor && item_Icontrast != null && item_define_contrast != null)
            {
                // Arguments: base minimum, wash bonus on the minimum, defined maximum, item bonus
                // plus odd-flag adjustment, then upgrade level plus the plus-attribute for
                // "mDCMax". The value compared against is only the contrast definition's mDCMax,
                // not that item's own bonuses.
                line = tip_make_equip_contrastColor(PromptString.cItemTipDC, item_define.mDC, AddDCTemp, item_define.mDCMax,
                        item.mAddDC + mAddDCAdj, item.mUpdDC + get_equip_plus_attr(item, item_define, "mDCMax"), item_define_contrast.mDCMax, PromptString.cColorValueBaseNew);
                // A line is appended only when non-empty, and "<br>" only when something is
                // already in desp. The result therefore never starts with a separator or holds two
                // in a row. Every stat block below repeats this pattern.
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_contrastColor(PromptString.cItemTipMC, item_define.mMC, AddMCTemp, item_define.mMCMax,
                        item.mAddMC + mAddMCAdj, item.mUpdMC + get_equip_plus_attr(item, item_define, "mMCMax"), item_define_contrast.mMCMax, PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_contrastColor(PromptString.cItemTipSC, item_define.mSC, AddSCTemp, item_define.mSCMax,
                        item.mAddSC + mAddSCAdj, item.mUpdSC + get_equip_plus_attr(item, item_define, "mSCMax"), item_define_contrast.mSCMax, PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                // Luck is shown only for equipment that is not magic equipment, a gem stone or
                // YuanShen equipment. Net luck is defined luck plus the item's luck minus the
                // defined curse. Example: 2 + 1 − 4 = −1, shown under the unluck label as 1. A net
                // of 0 adds no line.
                if (InterItemDef.IsEquipment(item.mTypeID) && !InterItemDef.IsMagicEquipment(item.mTypeID)
                    && !InterItemDef.IsGemStone(item.mTypeID) && !InterItemDef.IsYuanShenEquip(item.mTypeID))
                {
                    LuckTemp = item_define.mLuck + item.mLuck - item_define.mCurse;
                    // The contrast luck is computed the same way from the contrast item. In the
                    // unluck branch it is negated along with LuckTemp, so both values sit on the
                    // same positive scale.
                    int LuckTemp_Ichange = item_define_contrast.mLuck + item_Icontrast.mLuck - item_define_contrast.mCurse;
                    if (LuckTemp > 0)
                    {
                        line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueAdv, PromptString.cItemTipLuck, LuckTemp, 0, LuckTemp_Ichange, "",
                                get_equip_plus_attr(item, item_define, "mLuck"), 0);
                        if (line.Length > 0)
                        {
                            if (desp.Length > 0)
                            {
                                desp += "<br>";
                            }
                            desp += line;
                        }
                    }
                    else if (LuckTemp < 0)
                    {
                        line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueAdv, PromptString.cItemTipUnluck, -LuckTemp, 0, -LuckTemp_Ichange, "",
                                get_equip_plus_attr(item, item_define, "mLuck"), 0);
                        if (line.Length > 0)
                        {
                            if (desp.Length > 0)
                            {
                                desp += "<br>";
                            }
                            desp += line;
                        }
                    }
                }

                // The max HP line passes the defined value and the item's mAddHp, and the wash
                // bonus for flag 10 goes in the last argument. The contrast side uses only the
                // contrast definition's mMaxHp.
                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueBaseNew, PromptString.cItemTipMaxHp, item_define.mMaxHp, item.mAddHp, item_define_contrast.mMaxHp, "",
                        get_equip_plus_attr(item, item_define, "MaxHP"), MaxHpTemp);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueBaseNew, PromptString.cItemTipMaxMp, item_define.mMaxMp, item.mAddMp, item_define_contrast.mMaxMp, "",
                        get_equip_plus_attr(item, item_define, "MaxMP"), MaxMpTemp);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                // The percentage HP bonus reuses the max HP label. Only the "%" suffix and the
                // separate plus-attribute key "MaxHPPres" set it apart from the flat line above.
                // The MP percentage line below works the same way.
                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueBaseNew, PromptString.cItemTipMaxHp, item_define.mMaxHpPres, 0, item_define_contrast.mMaxHpPres, "%",
                        get_equip_plus_attr(item, item_define, "MaxHPPres"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }
                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueBaseNew, PromptString.cItemTipMaxMp, item_define.mMaxMpPres, 0, item_define_contrast.mMaxMpPres, "%",
                        get_equip_plus_attr(item, item_define, "MaxMPPres"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }
                // AC and MAC follow the same minimum/maximum layout as the attack lines, with wash
                // flags 6/7 and 8/9 feeding them.
                line = tip_make_equip_contrastColor(PromptString.cItemTipAC, item_define.mAC, ACTemp, item_define.mACMax,
                        item.mAddAC + mAddACAdj, item.mUpdAC + get_equip_plus_attr(item, item_define, "mACMax"), item_define_contrast.mACMax, PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_contrastColor(PromptString.cItemTipMAC, item_define.mMAC, MACTemp, item_define.mMACMax,
                        item.mAddMAC + mAddMACAdj, item.mUpdMAC + get_equip_plus_attr(item, item_define, "mMACMax"), item_define_contrast.mMACMax, PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                // Accuracy and dodge add the item's own mPAccuracy/mPDodge to the defined value.
                // The contrast side adds the contrast item's values too, unlike the min/max lines,
                // which compare only definitions.
                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueAdv, PromptString.cItemTipAcc, item_define.mAccuracy + item.mPAccuracy, 0, item_define_contrast.mAccuracy + item_Icontrast.mPAccuracy, "",
                        get_equip_plus_attr(item, item_define, "Accuracy"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueAdv, PromptString.cItemTipDodge, item_define.mDodge + item.mPDodge, 0, item_define_contrast.mDodge + item_Icontrast.mPDodge, "",
                        get_equip_plus_attr(item, item_define, "Dodge"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                // Crit rate comes only from the item instance. It is shown only when positive, and
                // its plus-attribute argument is fixed at 0.
                if (item.mCritRate > 0)
                {
                    line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueAdv, PromptString.cItemCriteRate, item.mCritRate, 0, item_Icontrast.mCritRate, "",
                            0, 0);
                    if (line.Length > 0)
                    {
                        if (desp.Length > 0)
                        {
                            desp += "<br>";
                        }
                        desp += line;
                    }
                }
                // Anti-magic is turned into a percentage of mMaxMagicAnti: divide first, then
                // multiply by 100. The plus-attribute value is scaled by the same formula before
                // it is passed on.
                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueBaseNew, PromptString.cItemTipMDodge, item_define.mAntiMagic / mMaxMagicAnti * 100, 0, item_define_contrast.mAntiMagic / mMaxMagicAnti * 100, "%",
                        get_equip_plus_attr(item, item_define, "AntiMagic") / mMaxMagicAnti * 100, 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                // Anti-poison is shown as a percentage by multiplying by 10. Example: a defined
                // value of 3 becomes 30 with the "%" suffix.
                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueBaseNew, PromptString.cItemTipPosionDodge, item_define.mAntiPoison * 10, 0, item_define_contrast.mAntiPoison * 10, "%",
                        get_equip_plus_attr(item, item_define, "AntiPosion") * 10, 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                // Recovery values are passed unscaled and only gain the "%" suffix. The MP and
                // poison recovery lines below follow the same form.
                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueBaseNew, PromptString.cItemTipHpRecover, item_define.mHpRecover, 0, item_define_contrast.mHpRecover, "%",
                        get_equip_plus_attr(item, item_define, "HpRecover"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueBaseNew, PromptString.cItemTipMPRecover, item_define.mMpRecover, 0, item_define_contrast.mMpRecover, "%",
                        get_equip_plus_attr(item, item_define, "MpRecover"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }
                line = tip_make_equip_base_adv_contrastColor(PromptString.cColorValueBaseNew, PromptString.cItemTipPosionRecover, item_define.mPoisonRecover, 0, item_define_contrast.mPoisonRecover, "%",
                        get_equip_plus_attr(item, item_define, "PosionRecover"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

            }
            else
            {
                // The plain branch builds the same lines in the same order with the non-contrast
                // formatters. Each call is the comparison-mode call with the contrast value
                // removed, so a tooltip has the same layout with or without comparison.
                line = tip_make_equip_base_base(PromptString.cItemTipDC, item_define.mDC, AddDCTemp, item_define.mDCMax,
                        item.mAddDC + mAddDCAdj, item.mUpdDC + get_equip_plus_attr(item, item_define, "mDCMax"), PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_base(PromptString.cItemTipMC, item_define.mMC, AddMCTemp, item_define.mMCMax,
                        item.mAddMC + mAddMCAdj, item.mUpdMC + get_equip_plus_attr(item, item_define, "mMCMax"), PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_base(PromptString.cItemTipSC, item_define.mSC, AddSCTemp, item_define.mSCMax,
                        item.mAddSC + mAddSCAdj, item.mUpdSC + get_equip_plus_attr(item, item_define, "mSCMax"), PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                if (InterItemDef.IsEquipment(item.mTypeID) && !InterItemDef.IsMagicEquipment(item.mTypeID)
                    && !InterItemDef.IsGemStone(item.mTypeID) && !InterItemDef.IsYuanShenEquip(item.mTypeID))
                {
                    // The net-luck rule matches comparison mode: defined luck + item luck −
                    // defined curse. A positive value is shown as luck, a negative one as unluck
                    // with its sign flipped, and zero is skipped.
                    LuckTemp = item_define.mLuck + item.mLuck - item_define.mCurse;
                    if (LuckTemp > 0)
                    {
                        line = tip_make_equip_base_adv(PromptString.cColorValueAdv, PromptString.cItemTipLuck, LuckTemp, 0, "",
                                get_equip_plus_attr(item, item_define, "mLuck"), 0);
                        if (line.Length > 0)
                        {
                            if (desp.Length > 0)
                            {
                                desp += "<br>";
                            }
                            desp += line;
                        }
                    }
                    else if (LuckTemp < 0)
                    {
                        line = tip_make_equip_base_adv(PromptString.cColorValueAdv, PromptString.cItemTipUnluck, -LuckTemp, 0, "",
                                get_equip_plus_attr(item, item_define, "mLuck"), 0);
                        if (line.Length > 0)
                        {
                            if (desp.Length > 0)
                            {
                                desp += "<br>";
                            }
                            desp += line;
                        }
                    }
                }

                // The max HP line uses the wash flag 10 bonus as its last argument. The max MP
                // line below uses flag 11.
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMaxHp, item_define.mMaxHp, item.mAddHp, "",
                        get_equip_plus_attr(item, item_define, "MaxHP"), MaxHpTemp);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMaxMp, item_define.mMaxMp, item.mAddMp, "",
                        get_equip_plus_attr(item, item_define, "MaxMP"), MaxMpTemp);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMaxHp, item_define.mMaxHpPres, 0, "%",
                        get_equip_plus_attr(item, item_define, "MaxHPPres"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMaxMp, item_define.mMaxMpPres, 0, "%",
                        get_equip_plus_attr(item, item_define, "MaxMPPres"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }


                line = tip_make_equip_base_base(PromptString.cItemTipAC, item_define.mAC, ACTemp, item_define.mACMax,
                        item.mAddAC + mAddACAdj, item.mUpdAC + get_equip_plus_attr(item, item_define, "mACMax"), PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_base(PromptString.cItemTipMAC, item_define.mMAC, MACTemp, item_define.mMACMax,
                        item.mAddMAC + mAddMACAdj, item.mUpdMAC + get_equip_plus_attr(item, item_define, "mMACMax"), PromptString.cColorValueBaseNew);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_adv(PromptString.cColorValueAdv, PromptString.cItemTipAcc, item_define.mAccuracy + item.mPAccuracy, 0, "",
                        get_equip_plus_attr(item, item_define, "Accuracy"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_adv(PromptString.cColorValueAdv, PromptString.cItemTipDodge, item_define.mDodge + item.mPDodge, 0, "",
                        get_equip_plus_attr(item, item_define, "Dodge"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                // As in comparison mode, crit rate appears only when the item's own mCritRate is
                // positive.
                if (item.mCritRate > 0)
                {
                    line = tip_make_equip_base_adv(PromptString.cColorValueAdv, PromptString.cItemCriteRate, item.mCritRate, 0, "",
                            0, 0);
                    if (line.Length > 0)
                    {
                        if (desp.Length > 0)
                        {
                            desp += "<br>";
                        }
                        desp += line;
                    }
                }

                // Anti-magic uses the same scaling as in comparison mode, mAntiMagic /
                // mMaxMagicAnti * 100. Anti-poison below is multiplied by 10.
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMDodge, item_define.mAntiMagic / mMaxMagicAnti * 100, 0,"%",
                        get_equip_plus_attr(item, item_define, "AntiMagic") / mMaxMagicAnti * 100, 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipPosionDodge, item_define.mAntiPoison * 10, 0, "%",
                        get_equip_plus_attr(item, item_define, "AntiPosion") * 10, 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipHpRecover, item_define.mHpRecover, 0, "%",
                        get_equip_plus_attr(item, item_define, "HpRecover"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipMPRecover, item_define.mMpRecover, 0, "%",
                        get_equip_plus_attr(item, item_define, "MpRecover"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }
                line = tip_make_equip_base_adv(PromptString.cColorValueBaseNew, PromptString.cItemTipPosionRecover, item_define.mPoisonRecover, 0, "%",
                        get_equip_plus_attr(item, item_define, "PosionRecover"), 0);
                if (line.Length > 0)
                {
                    if (desp.Length > 0)
                    {
                        desp += "<br>";
                    }
                    desp += line;
                }

            }

            // May be "" when no line was produced. Callers get no trailing "<br>" either way.
            return desp;
        }

        /// <summary>
        /// Returns the definition's mDesp2 text unchanged, or "" when it is null or empty, so
        /// callers can test the result by length alone.
        /// </summary>
        private string tip_make_equip_ShenQi(InterItemDef item_define)
        {
            string desp = "";
            if (item_define.mDesp2 != null && item_define.mDesp2.Length > 0)
                desp = item_define.mDesp2;
            return desp;
        }

        /// <summary>
        /// Builds the set-bonus section for an item. It starts with a header naming the set, then
        /// optionally lists the pieces, then shows each bonus tier's attributes with a style that
        /// depends on whether enough pieces are worn. It returns "" when the set is unknown or when
        /// targetId names a ghost not on the current map.
        /// </summary>
        private string tip_make_equip_suit(InterItemDef itemDef, int targetId)
        {
            string desp = "";
            Dictionary<string, object> suitSet;
            Dictionary<string, object> param;
            List<int> iValueList;
            bool isPres = false;
            bool isSingleItem = false;

            int iAcitvatedSuitNum = 0;
            // The 26 equipment slot keys counted toward set activation. HasDressEquip checks only
            // the first 14 of them, so a piece in one of the other 12 slots raises the count here
            // without being highlighted in the piece list.
            int[] dressedEquipmentTypeIDs = {-4, -6, -8, -10, -11, -12, -13, -14, -18,
                    -20, -22, -24, -84, -86, -38, -39, -40, -41, -42, -44, -46, -48,
                    -122, -124, -126, -128
                };

            string strNeedPrefix;
            string name = "";

            // The set ID is the definition's SubType offset by 100000. Example: SubType 100012
            // looks up set 12 in mSuitSetDesp. Sets with no entry produce an empty section.
            int suitSetTypeID = itemDef.SubType - 100000;
            if (mSuitSetDesp.ContainsKey(suitSetTypeID) == false)
                return desp;

            suitSet = mSuitSetDesp[suitSetTypeID];
            int targetGender = -1;

            // A worn piece counts when its definition has the same SubType as the item being
            // described. Pieces are matched by set, not by exact type. Example: three worn pieces
            // of the set give a count of 3, whichever pieces they are.
            if (targetId == mMainCharacter.mID || targetId == -1)
            {
                targetGender = mMainCharacter.mGhostGender;
                for (int i = 0; i < dressedEquipmentTypeIDs.Length; i++)
                {
                    if (mMainCharacter.mItems.ContainsKey(dressedEquipmentTypeIDs[i]))
                    {
                        if (mItemDesp2[((InterItem) mMainCharacter.mItems[dressedEquipmentTypeIDs[i]]).mTypeID].SubType == itemDef.SubType)
                            iAcitvatedSuitNum++;
                    }
                }
            }
            else
            {
                // Other targets must be a ghost currently on the map. Otherwise there is no
                // equipment to count, and the whole section is left out.
                if (mMap.mMiniGhosts.ContainsKey((uint)targetId) == false)
                    return desp;
                targetGender = mMap.mMiniGhosts[(uint) targetId].mGhostGender;

                for (int i = 0; i < dressedEquipmentTypeIDs.Length; i++)
                {
                    if (mMap.mMiniGhosts[(uint) targetId].mInfoItems.ContainsKey(dressedEquipmentTypeIDs[i]))
                    {
                        if (mItemDesp2[((InterItem)mMap.mMiniGhosts[(uint)targetId].mInfoItems[dressedEquipmentTypeIDs[i]]).mTypeID].SubType == itemDef.SubType)
                            iAcitvatedSuitNum++;
                    }
                }

            }
 

            // Fashion items put the worn count into the header, e.g. "[name 3/5]" with 5 taken
            // from the set's iAllSetNum. Other sets show just the name.
            if (InterItemDef.IsfashionCloth( itemDef.mTypeID)  ||
                InterItemDef.IsfashionWeapon(itemDef.mTypeID)  )
            {
                
            // 特殊的需求 需要将当前身上的套装数量带入到套装名称中
                desp = desp +"["+ suitSet["name"] + " " + iAcitvatedSuitNum + "/" + suitSet["iAllSetNum"] + "]" + "<br>" ;
            }
            else
            {
                desp = desp + suitSet["name"] + "<br>" ;
            }
             

            int equipSize = (int) suitSet["equipSize"];
            // The IDs of the set's pieces. They are used only to list pieces for fashion sets.
            List<int> equipIDList = (List<int>) suitSet["equipIDList"];
        
            // Only fashion sets list their pieces. Gendered pieces that do not match targetGender
            // are left out.
            if (InterItemDef.IsfashionCloth(itemDef.mTypeID)    ||
                InterItemDef.IsfashionWeapon(itemDef.mTypeID)   )
            {
                foreach (int equipTypeId in equipIDList)
                {
                    desp += build_suit_equip_item(targetId, equipTypeId, targetGender);    
                }
            }

            // Each of the iSize tiers in paramlist has suitNum (pieces required), size (attribute
            // count), a colon-separated strAttribs and an iValue list aligned with it by index.
            // Example: "dc:ac" with iValue [5, 3] gives DC +5 and AC +3. RemoveEmptyEntries drops
            // empty parts, such as those from "dc::ac".
            for (int i = 0; i < (int) suitSet["iSize"]; i++)
            {
                param = ((List< Dictionary<string,object>>) suitSet["paramlist"])[i];
                iValueList = (List<int>) param["iValue"];
                string strAttribs = (string) param["strAttribs"];
                string[] strAttribList = strAttribs.Split(new[]{":"},
                    StringSplitOptions.RemoveEmptyEntries);

                if (InterItemDef.IsfashionCloth( itemDef.mTypeID)  ||
                    InterItemDef.IsfashionWeapon(itemDef.mTypeID)  ) {
                        // A tier is reached when its suitNum is at most the worn count. Example: a
                        // 4-piece tier with 3 pieces worn stays "i_gray". Reached fashion tiers
                        // use the "i_need_fail" class, the same one used for worn pieces in the
                        // list. Other sets use "i_need_ok".
                        strNeedPrefix = ((int) param["suitNum"] <= iAcitvatedSuitNum ? "i_need_fail" : "i_gray");
                }
                else
                {
                    strNeedPrefix = ((int)param["suitNum"] <= iAcitvatedSuitNum ? "i_need_ok" : "i_gray");
                }


                // The loop runs to param["size"] and indexes both strAttribList and iValueList
                // with j. Both must hold at least that many entries.
                for (int j = 0; j < (int) param["size"]; j++)
                {
                    isPres = false;

                    // Maps each attribute key to its display label. A key not listed falls to
                    // default, which leaves name as set by the previous attribute, or empty for
                    // the first one.
                    switch (strAttribList[j])
                    {
                        case "dc":
                            {
                                name = PromptString.cItemTipDC;
                                break;
                            }
                        case "mdc":
                            {
                                name = PromptString.cItemTipMaxDC;
                                break;
                            }
                        case "mc":
                            {
                                name = PromptString.cItemTipMC;
                                break;
                            }
                        case "mmc":
                            {
                                name = PromptString.cItemTipMaxMC;
                                break;
                            }
                        case "sc":
                            {
                                name = PromptString.cItemTipSC;
                                break;
                            }
                        case "msc":
                            {
                                name = PromptString.cItemTipMaxSC;
                                break;
                            }
                        case "hp":
                            {
                                name = PromptString.cItemTipMaxHp;
                                break;
                            }
                        case "mp":
                            {
                                name = PromptString.cItemTipMaxMp;
                                break;
                            }
                        case "ac":
                            {
                                name = PromptString.cItemTipAC;
                                break;
                            }
                        case "acm":
                            {
                                name = PromptString.cItemTipMaxAC;
                                break;
                            }
                        case "mac":
                            {
                                name = PromptString.cItemTipMAC;
                                break;
                            }
                        case "macm":
                            {
                                name = PromptString.cItemTipMaxMAC;
                                break;
                            }
                        case "luck":
                            {
                                name = PromptString.cItemTipLuck;
                                break;
                            }
                        // isPres is set here for a percentage key and cleared for each attribute.
                        case "cr":
                            {
                                name = PromptString.cItemCriteRate;
                                isPres = true;
                                break;
                            }
                        case "acc":
                            {
                                name = PromptString.cItemTipAcc;
                                break;
                            }
                        case "dod":
                            {
                                name = PromptString.cItemTipDodge;
                                break;
                            }
                        case "xxb":
                            {
                                name = PromptString.cItemTipVampireTrigger;
                                isPres = true;
                                break;
                            }
                        case "xxs":
                            {
                                name = PromptString.cItemTipVampire;
                                isPres = true;
                                break;
                            }

                        case "MDC_pres":
                            {
                                // The three "_pres" keys use literal labels rather than
                                // PromptString entries, and they count as percentages.
                                name = "最大物攻";
                                isPres = true;
                                break;
                            }
                        case "MMC_pres":
                            {
                                name = "最大魔攻";
                                isPres = true;
                                break;
                            }
                        case "MSC_pres":
                            {
                                name = "最大道攻";
                                isPres = true;
                                break;
                            }

                        default:
                            {
                                break;
                            }
                    }

                    // This suffix carries the closing parenthesis for the "(套装属性:" text opened in
                    // fashion lines. Non-fashion lines do not use it.
                    string desp2 = ((int)param["suitNum"] <= iAcitvatedSuitNum ? "已激活)" : "未激活)");

                    if ( InterItemDef.IsfashionCloth( itemDef.mTypeID) ||
                        InterItemDef.IsfashionWeapon(itemDef.mTypeID))
                    {

                        // Percentage values are stored in tenths. iValueList holds ints, so
                        // iValueList[j] / 10 truncates. Example: 25 gives "+2%".
                        if (isPres)
                        {
                            if (isSingleItem)
                                desp = desp + makespan(strNeedPrefix, "(套装属性:" + name + "+" + ((float)iValueList[j] / 10).ToString("#0.00") + "%" + desp2);
                            else
                                desp = desp + makespan(strNeedPrefix, "(套装属性:" + name + "+" + (iValueList[j] / 10) + "%" + desp2);
                        }
                        else
                        {
                            // A flat fashion bonus reads, for example, "(套装属性:name+5已激活)", wrapped
                            // in a span with the tier's style class.
                            desp = desp + makespan(strNeedPrefix, "(套装属性:" + name + "+" + iValueList[j] + desp2);
                        }
                    }
                    else
                    {
                        if (isPres)
                        {
                            if (isSingleItem)
                                desp = desp + makespan(strNeedPrefix, "(" + param["suitNum"] + "件) " + name + " +" + ((float)iValueList[j] / 10).ToString("#0.00") + "%");
                            else
                                desp = desp + makespan(strNeedPrefix, "(" + param["suitNum"] + "件) " + name + " +" + (iValueList[j] / 10) + "%");
                        }
                        else
                        {
                            // A flat non-fashion bonus shows the required piece count first.
                            // Example: suitNum 2 and value 5 give "(2件) name +5".
                            desp = desp + makespan(strNeedPrefix, "(" + param["suitNum"] + "件) " + name + " +" + iValueList[j]);
                        }
                    }

                    // Each attribute of each tier goes on its own line. The final separator is
                    // removed after the loop.
                    desp += "<br>";
                }
            }

             

            // Only one trailing "<br>" (four characters) is removed. With no tiers, this removes
            // the header's separator, or the last piece line's.
            if (desp.EndsWith("<br>"))
            {
                 
                desp =desp.Substring(0, desp.Length - 4); 
                 
            }

            return desp;
        }


        /// <summary>
        /// Returns one piece of the set as a styled name followed by "&lt;br&gt;", or "" when the
        /// gender filter excludes it. The piece's definition is looked up in mItemDesp2 by
        /// equipTypeID.
        /// </summary>
        private string build_suit_equip_item(int targetId, int equipTypeID, int sex)
        {
            string strDesp = "";

            if (CheckNeedToBuildSuitEquip(equipTypeID, sex))
            {
                InterItemDef itemDef = mItemDesp2[equipTypeID];
                // A worn piece gets "i_need_fail", the same class used for reached fashion tiers.
                // Other pieces are gray.
                string strNeedPrefix = (HasDressEquip(targetId, itemDef) ? "i_need_fail" : "i_gray");
                strDesp = makespan(strNeedPrefix, itemDef.mName) + "<br>";
            }

            return strDesp;
        }

        /// <summary>
        /// Reports whether the target wears an item of exactly this mTypeID, unlike the set count,
        /// which matches by SubType. It checks only these 14 slot keys. It returns false when the
        /// ghost is not on the map.
        /// </summary>
        private bool HasDressEquip(int targetId, InterItemDef itemDef)
        {
            int[] dressedEquipmentTypeIDs = {-4, -6, -8, -10, -11, -12, -13, -14, -18, -20, -22, -24, -84, -86};
            if (targetId == mMainCharacter.mID || targetId == -1)
            {
                for (int i = 0; i < dressedEquipmentTypeIDs.Length; i++)
                {
                    int index = dressedEquipmentTypeIDs[i];
                    if (mMainCharacter.mItems.ContainsKey(index))
                    {
                        InterItem item = (InterItem) mMainCharacter.mItems[index];
                        if (item.mTypeID == itemDef.mTypeID)
                            return true;
                    }

                }
            }
            else
            {
                if (mMap.mMiniGhosts.ContainsKey((uint) targetId))
                {
                    for (int i = 0; i < dressedEquipmentTypeIDs.Length; i++)
                    {
                        int index = dressedEquipmentTypeIDs[i];
                        if (mMap.mMiniGhosts[(uint)targetId].mInfoItems.ContainsKey(index))
                        {
                            InterItem item = (InterItem)mMap.mMiniGhosts[(uint)targetId].mInfoItems[index];
                            if (item.mTypeID == itemDef.mTypeID)
                                return true;
                        }

                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Type IDs 30000–39999 and 430000–439999 are gendered and pass only when they match the
        /// given sex. Every other type is always listed. Example: 36000 with sex 200 is rejected.
        /// </summary>
        private bool CheckNeedToBuildSuitEquip(int equipTypeID, int sex)
        {
            if ((30000 <= equipTypeID && equipTypeID <= 39999) ||
                    (430000 <= equipTypeID && equipTypeID <= 439999))
            {
                if (CheckIsSexCloth(equipTypeID, sex))
                    return true;
                else
                    return false;
            }
            else
            {
                return true;
            }

           
        }

        /// <summary>
        /// Sex 200 matches the lower half of each gendered range (30000–34999, 430000–434999), and
        /// sex 201 matches the upper half (35000–39999, 435000–439999). Any other sex value,
        /// including -1, returns false, so every gendered piece is hidden.
        /// </summary>
        private bool CheckIsSexCloth(int typeID, int sex)
        {
            if (sex == 200 && ((30000 <= typeID && typeID <= 34999) || (430000 <= typeID && typeID <= 434999)))
            {
                return true;
            }
            else if (sex == 201 && ((35000 <= typeID && typeID <= 39999) || (435000 <= typeID && typeID <= 439999)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Formats one bonus as "+value domain" inside an "i_value_jiping" span. Example: 5 gives
        /// "+5 " followed by domain. Zero or negative values return "", so the caller can skip the
        /// line by checking its length.
        /// </summary>
        private string tip_make_equip_jiping_base(string domain, int _value)
        {
            string desp = "";
            if (_value > 0)
            {
                desp = makespan("i_value_jiping", "+" + _value + " " + domain);
            }
            return desp;
        }

    }
}

using System;

namespace InterMsg
{
    /// <summary>An item type as the server defines it. The type id's range tells the kind of item.</summary>
    public class InterItemDef
    {
        public int mTypeID;
        public string mName;
        public int mIconID;
        public int mQuality;
        /// <summary>100000 plus the set id for pieces of a set.</summary>
        public int SubType;
        public int mNeedLevel;
        public string mDesp;
        public string mDesp2;
        public int mComatEffectiveness;
        public int mHoleNum;

        public int mDC;
        public int mDCMax;
        public int mMC;
        public int mMCMax;
        public int mSC;
        public int mSCMax;
        public int mAC;
        public int mACMax;
        public int mMAC;
        public int mMACMax;
        public int mMaxHp;
        public int mMaxMp;
        public int mMaxHpPres;
        public int mMaxMpPres;
        public int mLuck;
        public int mCurse;
        public int mAccuracy;
        public int mDodge;
        public int mCritRate;
        public int mAntiMagic;
        public int mAntiPoison;
        public int mHpRecover;
        public int mMpRecover;
        public int mPoisonRecover;

        // Kinds by type id: below 10000 consumables; 10000-99999 equipment (90000 up magic
        // equipment, 30000-39999 clothes by sex); then a block of 10000 ids for each other kind.
        private static bool InBlock(int typeID, int first)
        {
            return typeID >= first && typeID < first + 10000;
        }

        public static bool IsDissipative(int typeID) { return typeID > 0 && typeID < 10000; }
        public static bool IsEquipment(int typeID) { return (typeID >= 10000 && typeID < 100000) || IsfashionCloth(typeID) || IsfashionWeapon(typeID); }
        public static bool IsMagicEquipment(int typeID) { return InBlock(typeID, 90000); }
        public static bool IsGemStone(int typeID) { return InBlock(typeID, 100000); }
        public static bool IsYuanShenEquip(int typeID) { return InBlock(typeID, 110000); }
        public static bool IsMountEquip(int typeID) { return InBlock(typeID, 120000); }
        public static bool IsWingEquip(int typeID) { return InBlock(typeID, 130000); }
        public static bool Isshenqi(int typeID) { return InBlock(typeID, 140000); }
        public static bool IsfashionWeapon(int typeID) { return InBlock(typeID, 410000); }
        public static bool IsfashionCloth(int typeID) { return InBlock(typeID, 430000); }

        /// <summary>Number of bag slots; bag positions run from 0 to BagSize() - 1.</summary>
        public static int BagSize() { return 100; }
        public static bool IsPosInBag(int position) { return position >= 0 && position < BagSize(); }
    }
}

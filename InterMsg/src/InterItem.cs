using System;
using System.Collections.Generic;

namespace InterMsg
{
    /// <summary>One item that a character holds: its type and what this piece has on top of it.</summary>
    public class InterItem
    {
        public int mTypeID;
        /// <summary>Bag slots from 0, worn slots below 0 (the keys of the owner's item list).</summary>
        public int mPosition;
        public int mNumber;
        public int mUpgradeCount;
        public int mLuck;
        public int mCritRate;
        public int mPAccuracy;
        public int mPDodge;
        /// <summary>Inlaid gems, one per socket of the definition.</summary>
        public int mGemCount;

        // 极品 additions of this piece.
        public int mAddDC;
        public int mAddMC;
        public int mAddSC;
        public int mAddAC;
        public int mAddMAC;
        public int mAddHp;
        public int mAddMp;

        // Upgrade additions to the max of a range stat.
        public int mUpdDC;
        public int mUpdMC;
        public int mUpdSC;
        public int mUpdAC;
        public int mUpdMAC;

        // Strengthening.
        public int mStrongDc;
        public int mStrongDcMax;
        public int mStrongMc;
        public int mStrongMcMax;
        public int mStrongSc;
        public int mStrongScMax;
        public int mStrongAc;
        public int mStrongAcMax;
        public int mStrongMac;
        public int mStrongMacMax;
        public int mStrongHp;
        public int mStrongMp;

        // Wash-pray bonus: which stat (flag) and how much, as the owner sees it and as others see it.
        public int mWashPrayflags;
        public int mWashPrayAdd;
        public int washprayflags;
        public int washprayadd;

        /// <summary>Extra points by attribute name (e.g. "mDCMax", "MaxHP"), on top of the definition.</summary>
        public Dictionary<string, int> mPlusAttr = new Dictionary<string, int>();
    }
}

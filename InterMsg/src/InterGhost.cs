using System;
using System.Collections.Generic;

namespace InterMsg
{
    /// <summary>A character or creature on the map, as far as the client knows it.</summary>
    public class InterGhost
    {
        public int mID;
        public string mName;
        public int mLevel;
        /// <summary>Sex: 200 or 201.</summary>
        public int mGhostGender;
        public int mUpgradeCount;
        /// <summary>Worn items by slot (int keys below 0) when inspected.</summary>
        public Dictionary<object, object> mInfoItems = new Dictionary<object, object>();
    }

    /// <summary>A player character: the main character or one of the account's list.</summary>
    public class InterCharacter : InterGhost
    {
        /// <summary>Items by position (int keys: bag from 0, worn below 0).</summary>
        public Dictionary<object, object> mItems = new Dictionary<object, object>();
        public List<object> mGuildGoods = new List<object>();
        public int mLoadtime;
        public int mVip;
    }

    /// <summary>The current map: the ghosts around the main character by id.</summary>
    public class InterMap
    {
        public Dictionary<uint, InterGhost> mMiniGhosts = new Dictionary<uint, InterGhost>();
    }
}

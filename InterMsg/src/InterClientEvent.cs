using System;
using ZalvaNo;

namespace InterMsg
{
    /// <summary>
    /// What InterClient tells the UI: each Call_NOTIFY_* queues its parameter on MsgDispatch under
    /// the id beside it, and the listeners get it on the next Update.
    /// </summary>
    public static class InterClientEvent
    {
        /// <summary>The login result, an int: 100 ok, 101 to 105 failed, 106 server full.</summary>
        public const int NOTIFY_LOGIN = 1;
        /// <summary>A UI reply: Dictionary&lt;object, object&gt; with "windowid", "talkid" (ints) and "msg"; the id it came under.</summary>
        public const int NOTIFY_UI_REPLY = InterMsgID.UI_REPLY;
        /// <summary>The connection to the game server is up (parameter null).</summary>
        public const int NOTIFY_CONNECT = 20001;
        /// <summary>The connection failed or broke: the name of the step that saw it.</summary>
        public const int NOTIFY_DISCONNECT = 20002;
        /// <summary>The account's characters: List&lt;InterCharacter&gt;.</summary>
        public const int NOTIFY_CHARACTER_LIST = 20003;
        /// <summary>Dictionary&lt;object, object&gt; with "info": a list of string[] records.</summary>
        public const int NOTIFY_ITEM_STRONG_INFO = 20004;
        public const int NOTIFY_GEM_FUSION_INFO = 20005;
        /// <summary>Dictionary&lt;object, object&gt; with "type", "itemname", "stat".</summary>
        public const int NOTIFY_SHOW_GIFT_LIST = 20006;

        public static void Call_NOTIFY_LOGIN(int result) { MsgDispatch.SendMsg(NOTIFY_LOGIN, result); }
        public static void Call_NOTIFY_UI_REPLY(object param) { MsgDispatch.SendMsg(NOTIFY_UI_REPLY, param); }
        public static void Call_NOTIFY_CONNECT() { MsgDispatch.SendMsg(NOTIFY_CONNECT, null); }
        public static void Call_NOTIFY_DISCONNECT(string where) { MsgDispatch.SendMsg(NOTIFY_DISCONNECT, where); }
        public static void Call_NOTIFY_CHARACTER_LIST(object param) { MsgDispatch.SendMsg(NOTIFY_CHARACTER_LIST, param); }
        public static void Call_NOTIFY_ITEM_STRONG_INFO(object param) { MsgDispatch.SendMsg(NOTIFY_ITEM_STRONG_INFO, param); }
        public static void Call_NOTIFY_GEM_FUSION_INFO(object param) { MsgDispatch.SendMsg(NOTIFY_GEM_FUSION_INFO, param); }
        public static void Call_NOTIFY_SHOW_GIFT_LIST(object param) { MsgDispatch.SendMsg(NOTIFY_SHOW_GIFT_LIST, param); }
    }
}

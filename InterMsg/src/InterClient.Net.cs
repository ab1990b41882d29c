using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace InterMsg
{
    /// <summary>
    /// Ids of the messages InterClient sends and handles, beside the request ids written in the
    /// request senders. LOGIN_RESULT answers AUTHENTICATE, CHARACTER_LIST answers LIST_CHARACTER
    /// and CREATE_CHARACTER, ITEM_DESP answers GET_ITEM_DESP; ICON_TALK is answered by UI replies,
    /// whose id ProtoMsgId.enCmdUIReq names; the other server messages are notices.
    /// </summary>
    public static class InterMsgID
    {
        // Client to server.
        public const int AUTHENTICATE = 10001;
        public const int LIST_CHARACTER = 10003;
        public const int GET_ITEM_DESP = 10005;
        public const int ICON_TALK = 10007;
        public const int VCOIN_SHOP_LIST = 10009;
        public const int FRIEND_CHANGE = 10011;
        public const int CREATE_CHARACTER = 10013;

        // Server to client.
        public const int LOGIN_RESULT = 10002;      // int result
        public const int CHARACTER_LIST = 10004;    // int count, then per character: int id, string name, int level, int gender
        public const int ITEM_DESP = 10006;         // see netNotifyItemDesp
        public const int UI_REPLY = 3328;           // int windowid, int talkid, string msg
        public const int ITEM_STRONG_INFO = 10100;  // string "a,b;c,d"
        public const int GEM_FUSION_INFO = 10102;   // string "a,b;c,d"
        public const int SHOW_GIFT_LIST = 10104;    // int type, string item names "a,b", int state
    }

    public partial class InterClient
    {
        public Socket mSock;
        private Mutex sendMutex = new Mutex();

        public InterCharacter mMainCharacter = new InterCharacter();
        public InterMap mMap = new InterMap();
        /// <summary>Item definitions by type id; lock it while reading or writing.</summary>
        public Dictionary<int, InterItemDef> mItemDesp2 = new Dictionary<int, InterItemDef>();
        /// <summary>Sets by set id: "name", "iAllSetNum", "equipSize", "equipIDList", "iSize", "paramlist".</summary>
        public Dictionary<int, Dictionary<string, object>> mSuitSetDesp = new Dictionary<int, Dictionary<string, object>>();
        /// <summary>Full-set upgrade bonus in 1/10000, from mUpstoneSuitSetMinLevel upwards.</summary>
        public List<int> mStrongData = new List<int>();
        public int mUpstoneSuitSetMinLevel = 6;
        /// <summary>The magic dodge points that make 100%.</summary>
        public float mMaxMagicAnti = 10;

        #region Socket Connect&Resv

        /// <summary>
        /// Connects to the game server in the background and then reads its messages. The UI
        /// hears NOTIFY_CONNECT once connected, NOTIFY_DISCONNECT when that fails or the
        /// connection breaks.
        /// </summary>
        public void TheInit(string ip, int port)
        {
            Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            mSock = sock;
            Thread thread = new Thread(delegate() { receiveLoop(sock, ip, port); });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>关闭连接，结束接收</summary>
        public void DestroyTheEnd()
        {
            Closed();
        }

        private void receiveLoop(Socket sock, string ip, int port)
        {
            try
            {
                sock.Connect(ip, port);
            }
            catch (Exception)
            {
                InterClientEvent.Call_NOTIFY_DISCONNECT("TheInit");
                return;
            }
            InterClientEvent.Call_NOTIFY_CONNECT();

            string reason = "closed by server";
            try
            {
                byte[] body;
                while ((body = ByteArray.ReadFrame(delegate(int count) { return readFull(sock, count); })) != null)
                {
                    dispatch(new ByteArray(body));
                }
            }
            catch (Exception e)
            {
                reason = e.Message;
            }

            // After Closed() mSock is no longer this socket: that end is no disconnect.
            sendMutex.WaitOne();
            bool dropped = mSock == sock;
            sendMutex.ReleaseMutex();
            if (dropped)
            {
                UnityEngine.Debug.LogWarning("InterClient: connection lost: " + reason);
                InterClientEvent.Call_NOTIFY_DISCONNECT("receive");
            }
        }

        /// <summary>
        /// Reads count bytes with readByteBySocket, waiting until they have come; null when the
        /// server has closed. Poll throws once the socket is closed here.
        /// </summary>
        private byte[] readFull(Socket sock, int count)
        {
            MemoryStream got = new MemoryStream();
            while (got.Length < count)
            {
                if (!sock.Poll(100000, SelectMode.SelectRead))
                    continue;
                // Readable with nothing to read: the server has closed.
                if (sock.Available == 0)
                    return null;
                byte[] part = readByteBySocket(sock, count - (int)got.Length);
                got.Write(part, 0, part.Length);
            }
            return got.ToArray();
        }

        private void dispatch(ByteArray msg)
        {
            switch (msg.readInt())
            {
                case InterMsgID.LOGIN_RESULT:
                    InterClientEvent.Call_NOTIFY_LOGIN(msg.readInt());
                    break;
                case InterMsgID.CHARACTER_LIST:
                    netNotifyCharacterList(msg);
                    break;
                case InterMsgID.ITEM_DESP:
                    netNotifyItemDesp(msg);
                    break;
                case InterMsgID.UI_REPLY:
                    netNotifyUIReply(msg);
                    break;
                case InterMsgID.ITEM_STRONG_INFO:
                    netNotifyItemStrongInfo(msg);
                    break;
                case InterMsgID.GEM_FUSION_INFO:
                    netNotifyGemFusionInfo(msg);
                    break;
                case InterMsgID.SHOW_GIFT_LIST:
                    netNotifyShowGiftList(msg);
                    break;
            }
        }

        private ByteArray BuildBA(int msgID)
        {
            ByteArray ba = new ByteArray();
            ba.writeInt(msgID);
            return ba;
        }

        private void writeString(ByteArray ba, string value)
        {
            ba.writeUTF(value);
        }

        private string readString(ByteArray ba)
        {
            return ba.readUTF();
        }

        /// <summary>Sends one frame; a send that cannot start reports a disconnect.</summary>
        private void SendMsg(ByteArray ba)
        {
            sendMutex.WaitOne();
            try
            {
                byte[] frame = ba.ToFrame();
                mSock.BeginSend(frame, 0, frame.Length, SocketFlags.None, new AsyncCallback(sendCallback), mSock);
            }
            catch (Exception)
            {
                InterClientEvent.Call_NOTIFY_DISCONNECT("SendMsg");
            }
            sendMutex.ReleaseMutex();
        }

        #endregion

        #region Server messages

        /// <summary>角色列表</summary>
        private void netNotifyCharacterList(ByteArray msg)
        {
            List<InterCharacter> list = new List<InterCharacter>();
            int count = msg.readInt();
            for (int i = 0; i < count; i++)
            {
                InterCharacter character = new InterCharacter();
                character.mID = msg.readInt();
                character.mName = readString(msg);
                character.mLevel = msg.readInt();
                character.mGhostGender = msg.readInt();
                list.Add(character);
            }
            InterClientEvent.Call_NOTIFY_CHARACTER_LIST(list);
        }

        /// <summary>
        /// An item definition: int type id, string name, int icon, quality, SubType, need level, DC,
        /// DCMax, MC, MCMax, SC, SCMax, AC, ACMax, MAC, MACMax, MaxHp, MaxMp, then string description.
        /// </summary>
        private void netNotifyItemDesp(ByteArray msg)
        {
            InterItemDef def = new InterItemDef();
            def.mTypeID = msg.readInt();
            def.mName = readString(msg);
            def.mIconID = msg.readInt();
            def.mQuality = msg.readInt();
            def.SubType = msg.readInt();
            def.mNeedLevel = msg.readInt();
            def.mDC = msg.readInt();
            def.mDCMax = msg.readInt();
            def.mMC = msg.readInt();
            def.mMCMax = msg.readInt();
            def.mSC = msg.readInt();
            def.mSCMax = msg.readInt();
            def.mAC = msg.readInt();
            def.mACMax = msg.readInt();
            def.mMAC = msg.readInt();
            def.mMACMax = msg.readInt();
            def.mMaxHp = msg.readInt();
            def.mMaxMp = msg.readInt();
            def.mDesp = readString(msg);
            lock (mItemDesp2)
            {
                mItemDesp2[def.mTypeID] = def;
            }
        }

        /// <summary>界面回复</summary>
        private void netNotifyUIReply(ByteArray msg)
        {
            Dictionary<object, object> param = new Dictionary<object, object>();
            param.Add("windowid", msg.readInt());
            param.Add("talkid", msg.readInt());
            param.Add("msg", readString(msg));
            InterClientEvent.Call_NOTIFY_UI_REPLY(param);
        }

        #endregion

        #region Requests

        /// <summary>Signs in with the key: the result comes to MsgDispatch id 1.</summary>
        public void Authenticate(int type, string key, int version, int flag)
        {
            ByteArray ba = BuildBA(InterMsgID.AUTHENTICATE);
            ba.writeInt(type);
            writeString(ba, key);
            ba.writeInt(version);
            ba.writeInt(flag);
            SendMsg(ba);
        }

        public void ListCharacter(int area)
        {
            ByteArray ba = BuildBA(InterMsgID.LIST_CHARACTER);
            ba.writeInt(area);
            SendMsg(ba);
        }

        /// <summary>Creates a character: the new list comes as CHARACTER_LIST.</summary>
        public void CreateCharacter(string name)
        {
            ByteArray ba = BuildBA(InterMsgID.CREATE_CHARACTER);
            writeString(ba, name);
            SendMsg(ba);
        }

        /// <summary>Asks the server script: module name, parameter, message. Replies come as UI replies.</summary>
        public void IconTalk(string name, string param, string msg)
        {
            ByteArray ba = BuildBA(InterMsgID.ICON_TALK);
            writeString(ba, name);
            writeString(ba, param);
            writeString(ba, msg);
            SendMsg(ba);
        }

        public void GetItemDesp(int typeID, string name)
        {
            GetItemDesp(typeID, name, 0);
        }

        /// <summary>Asks for an item definition by type id, or by name (flag 1); it lands in mItemDesp2.</summary>
        public void GetItemDesp(int typeID, string name, int flag)
        {
            ByteArray ba = BuildBA(InterMsgID.GET_ITEM_DESP);
            ba.writeInt(typeID);
            writeString(ba, name);
            ba.writeInt(flag);
            SendMsg(ba);
        }

        public void VcoinShopList(int page, int type)
        {
            ByteArray ba = BuildBA(InterMsgID.VCOIN_SHOP_LIST);
            ba.writeInt(page);
            ba.writeInt(type);
            SendMsg(ba);
        }

        public void FriendChange(string name, int op)
        {
            ByteArray ba = BuildBA(InterMsgID.FRIEND_CHANGE);
            writeString(ba, name);
            ba.writeInt(op);
            SendMsg(ba);
        }

        #endregion
    }
}

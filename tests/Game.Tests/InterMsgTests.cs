/*
 * Tests InterClient in two groups. ItemTipTests fills a client with item definitions and a suit,
 * then checks the text ItemTip builds under each key. InterClientTests runs a client against a
 * local GameServer stub over a socket: requests are decoded on the server side as int and string
 * fields, and frames pushed by the server must reach MsgDispatch listeners as parsed payloads
 * after UnityHost frames. Disconnect events are recorded with the stage that reported them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using InterMsg;
using Stubs;
using UnityEngine;
using Xunit;
using ZalvaNo;

namespace Game.Tests
{
    /// <summary>
    /// Each test gets a new client whose main character has id 7 and level 30, with two definitions
    /// of the same sub type and suit 5, which has a two-piece max-DC bonus of 3.
    /// </summary>
    public class ItemTipTests : HostTest
    {
        readonly InterClient client = new InterClient();
        /// <summary>
        /// Some tests change helm's fields; xUnit creates a new instance for each test, so those
        /// changes do not carry over.
        /// </summary>
        readonly InterItemDef helm = new InterItemDef { mTypeID = 20001, mName = "铁盔", mQuality = 2, SubType = 100005, mNeedLevel = 40, mDC = 2, mDCMax = 5, mLuck = 1, mMaxHp = 10 };

        static string Span(string style, string text) { return "<span class=\"" + style + "\">" + text + "</span>"; }

        public ItemTipTests()
        {
            client.mMainCharacter.mID = 7;
            client.mMainCharacter.mLevel = 30;
            client.mItemDesp2[20001] = helm;
            client.mItemDesp2[20002] = new InterItemDef { mTypeID = 20002, SubType = 100005, mDCMax = 8, mMaxHp = 10 };
            // size matches the number of colon-separated names in strAttribs and of values in
            // iValue.
            var bonus = new Dictionary<string, object> { { "suitNum", 2 }, { "size", 1 }, { "strAttribs", "dc" }, { "iValue", new List<int> { 3 } } };
            client.mSuitSetDesp[5] = new Dictionary<string, object> { { "name", "铁套" }, { "iAllSetNum", 3 }, { "equipSize", 0 },
                { "equipIDList", new List<int>() }, { "iSize", 1 }, { "paramlist", new List<Dictionary<string, object>> { bonus } } };
        }

        [Fact]
        public void ADefinitionAloneGivesTheGemKeysAndPowerOnlyWhenPositive()
        {
            // Only a definition is given: the keys come in this order, and Power is missing while
            // combat effectiveness is 0.
            var tip = client.ItemTip(null, helm, null, null, false, false, false);
            Assert.Equal(new[] { "Name", "Need", "Dissipative", "Attribute", "Suit", "ShenQi", "Stone", "Desp" }, tip.Keys);
            Assert.Equal("[f100ff]铁盔[-]", tip["Name"]);
            // Level 30 is below the needed 40, so the need line uses the failing style.
            Assert.Equal(Span("i_need_fail", "需要等级:40"), tip["Need"]);
            Assert.Equal("基础属性<br>物攻:" + Span("i_value_base", "2-5") + "<br>生命:" + Span("i_value_base", "10"), tip["Attribute"]);
            // The bonus line is gray because no piece of the set counts as worn here.
            Assert.Equal("铁套<br>" + Span("i_gray", "(2件) 物攻 +3"), tip["Suit"]);
            // A percentage bonus (tenths) does not turn the plain one after it into a percentage.
            var bonus = ((List<Dictionary<string, object>>)((Dictionary<string, object>)client.mSuitSetDesp[5])["paramlist"])[0];
            bonus["size"] = 2;
            bonus["strAttribs"] = "cr:dc";
            // A cr value of 25 shows as 2%, so the tenths are truncated; the dc value after it
            // stays plain.
            bonus["iValue"] = new List<int> { 25, 3 };
            Assert.Equal("铁套<br>" + Span("i_gray", "(2件) 暴击率 +2%") + "<br>" + Span("i_gray", "(2件) 物攻 +3"),
                client.ItemTip(null, helm, null, null, false, false, false)["Suit"]);

            helm.mComatEffectiveness = 50;
            Assert.Equal("战斗力:50", client.ItemTip(null, helm, null, null, false, false, false)["Power"]);
        }

        [Fact]
        public void AnEquipmentTipShowsStatsWashBonusSetAndFullSetUpgrade()
        {
            client.mMainCharacter.mItems[-4] = new InterItem { mTypeID = 20001 };
            client.mMainCharacter.mItems[-6] = new InterItem { mTypeID = 20002 };
            client.mMap.mMiniGhosts[99] = new InterGhost { mID = 99 };
            var item = new InterItem { mTypeID = 20001, mPosition = -4, mAddDC = 1, mWashPrayflags = 1, mWashPrayAdd = 4, washprayflags = 10, washprayadd = 50 };
            string hp = "<br>生命:" + Span("i_value_base", "10");

            // Target id 7 is the main character, who wears 20001 at -4 and 20002 at -6.
            var tip = client.ItemTip(item, helm, null, null, false, false, false, 7);
            // Max DC 5, plus the item's mAddDC 1, plus the wash bonus 4 under flag 1, gives 2-10.
            Assert.Equal("基础属性<br>物攻:" + Span("i_value_base", "2-10") + "<br>幸运:" + Span("i_value_adv", "1") + hp, tip["Attribute"]);
            Assert.Equal(Span("i_value_jiping", "+1 最大物攻"), tip["Jiping"]);
            Assert.Equal("铁套<br>" + Span("i_need_ok", "(2件) 物攻 +3"), tip["Suit"]);
            // Another target sees the other wash bonus (flag 10: max HP) and wears no piece of the set.
            tip = client.ItemTip(item, helm, null, null, false, false, false, 99);
            // For target 99 the lowercase wash fields apply instead: max DC 5 + 1 = 6, and HP 10 +
            // 50 = 60.
            Assert.Equal("基础属性<br>物攻:" + Span("i_value_base", "2-6") + "<br>幸运:" + Span("i_value_adv", "1") + "<br>生命:" + Span("i_value_base", "60"), tip["Attribute"]);
            Assert.Equal("铁套<br>" + Span("i_gray", "(2件) 物攻 +3"), tip["Suit"]);

            // Compared with the worn 20002: lower max DC, more luck, equal HP.
            helm.mCurse = 3;
            tip = client.ItemTip(item, helm, client.mMainCharacter.mItems[-6] as InterItem, client.mItemDesp2[20002], true, false, false);
            // Arrows compare the definitions: max DC 5 against 8 gives ↓3. Curse 3 less luck 1
            // shows as 2 under the curse label, ↑2 over the other's zero. Equal HP gets no arrow.
            Assert.Equal("基础属性<br>物攻:" + Span("i_value_base", "2-10") + Span("i_value_down", " ↓3")
                + "<br>诅咒:" + Span("i_value_adv", "2") + Span("i_value_up", " ↑2") + hp, tip["Attribute"]);

            client.mMainCharacter.mUpgradeCount = 7;
            client.mStrongData.AddRange(new[] { 500, 1000 });
            // The last flag asks for the upgrade section under Strong.
            tip = client.ItemTip(item, helm, null, null, false, false, true);
            // An upgrade count of 7 reaches the +7 tier, whose table value of 1000 shows as 10%.
            Assert.Equal("物攻:" + Span("i_value_strong", "1-1") + "<br>生命:" + Span("i_value_strong", "1") + "<br>[f29e0e]全身+7加成10%属性已激活[-]", tip["Strong"]);
            // A target no longer in the map wears nothing: the next tier is +6.
            Assert.EndsWith("<br>[666666]全身+6加成5%属性未激活[-]", client.ItemTip(item, helm, null, null, false, false, true, 12345)["Strong"]);
        }

        [Fact]
        public void ADissipativeShowsWhatItRestoresAndOtherKindsHaveNoTip()
        {
            var potion = new InterItemDef { mTypeID = 501, mName = "金创药", mHpRecover = 30 };
            var tip = client.ItemTip(new InterItem { mTypeID = 501, mNumber = 5 }, potion, null, null, false, false, false);
            Assert.Equal("生命恢复:" + Span("i_value_base", "30"), tip["Dissipative"]);
            Assert.Equal("数量:5", tip["Num"]);
            Assert.Null(client.ItemTip(new InterItem { mTypeID = 120001 }, potion, null, null, false, false, false));
        }

        [Fact]
        public void TheFullSetPercentIsZeroOutsideTheTable()
        {
            client.mStrongData.AddRange(new[] { 500, 1000 });
            // The table starts at +6: 500 and 1000 become 0.05 and 0.1, and counts before or past
            // the table give 0.
            Assert.Equal(new[] { 0f, 0.05f, 0.1f, 0f }, new[] { 5, 6, 7, 8 }.Select(client.GetCompleteUpgradePercent));
        }
    }

    public class InterClientTests : HostTest
    {
        /// <summary>
        /// The stub server splits the byte stream into frames with ByteArray.ReadFrame.
        /// </summary>
        readonly GameServer server = new GameServer(ByteArray.ReadFrame);
        readonly InterClient client = new InterClient();
        readonly Dictionary<int, object> heard = new Dictionary<int, object>();
        readonly List<object> disconnects = new List<object>();

        public InterClientTests()
        {
            MsgDispatch.AddListener(InterClientEvent.NOTIFY_DISCONNECT, disconnects.Add);
            // Each listener keeps the last payload of its event, keyed by event id.
            foreach (int id in new[] { InterClientEvent.NOTIFY_CONNECT, InterClientEvent.NOTIFY_LOGIN, InterClientEvent.NOTIFY_UI_REPLY, InterClientEvent.NOTIFY_CHARACTER_LIST,
                InterClientEvent.NOTIFY_ITEM_STRONG_INFO, InterClientEvent.NOTIFY_GEM_FUSION_INFO, InterClientEvent.NOTIFY_SHOW_GIFT_LIST })
            {
                int key = id;
                MsgDispatch.AddListener(key, p => heard[key] = p);
            }
            client.TheInit("127.0.0.1", server.Port);
            // The constructor waits until the client reports the connect and the server counts one
            // connection.
            Assert.True(UnityHost.RunUntil(() => heard.ContainsKey(InterClientEvent.NOTIFY_CONNECT) && server.Connections == 1));
        }

        public override void Dispose()
        {
            // The client is closed before the server is disposed.
            client.DestroyTheEnd();
            server.Dispose();
            base.Dispose();
        }

        // Reads a received body by its shape: 'i' an int, 's' a string.
        List<object[]> Received(params string[] shapes)
        {
            // Waits for at least as many bodies as shapes, then reads them in arrival order; the
            // lock keeps the server's list from changing while it is read.
            Assert.True(UnityHost.RunUntil(() => server.Received.Count >= shapes.Length));
            lock (server.Received)
            {
                return shapes.Select((shape, i) =>
                {
                    var ba = new ByteArray(server.Received[i]);
                    return shape.Select(c => c == 's' ? (object)ba.readUTF() : ba.readInt()).ToArray();
                }).ToList();
            }
        }

        [Fact]
        public void RequestsReachTheServerWithTheirFieldsInOrder()
        {
            client.ChangeConsignSellStatus(1, 2, 3, 4);
            client.ReqGetConsignBuyInfo(5, 6, "剑", "张三", 7, 8);
            client.FastTeam("李四");
            client.IconTalk("dblb", "", "100");
            client.Authenticate(101, "key", 1999, 0);
            // Each body starts with its message id as an int, then holds the fields in call order.
            var got = Received("iiiii", "iiissii", "is", "isss", "iisii");
            Assert.Equal(new object[] { 16293, 1, 2, 3, 4 }, got[0]);
            Assert.Equal(new object[] { 16295, 5, 6, "剑", "张三", 7, 8 }, got[1]);
            Assert.Equal(new object[] { 16371, "李四" }, got[2]);
            Assert.Equal(new object[] { InterMsgID.ICON_TALK, "dblb", "", "100" }, got[3]);
            Assert.Equal(new object[] { InterMsgID.AUTHENTICATE, 101, "key", 1999, 0 }, got[4]);
        }

        [Fact]
        public void ServerMessagesReachTheirListenersParsed()
        {
            server.Push(Frames.Of(InterMsgID.ITEM_STRONG_INFO, "1,2;3,4"));
            server.Push(Frames.Of(InterMsgID.GEM_FUSION_INFO, "5,6"));
            server.Push(Frames.Of(InterMsgID.SHOW_GIFT_LIST, 2, "剑,盾", 1));
            server.Push(Frames.Of(InterMsgID.UI_REPLY, 72, 100, "hello"));
            server.Push(Frames.Of(InterMsgID.LOGIN_RESULT, 100));
            server.Push(Frames.Of(InterMsgID.CHARACTER_LIST, 1, 3, "战士", 12, 200));
            server.Push(Frames.Of(InterMsgID.ITEM_DESP, 20001, "铁盔", 9, 2, 100005, 40, 2, 5, 0, 0, 0, 0, 0, 0, 0, 0, 10, 0, "头盔"));
            // Seven heard events, counting the connect from the constructor, plus the definition
            // that ITEM_DESP stores in mItemDesp2.
            Assert.True(UnityHost.RunUntil(() => heard.Count == 7 && client.mItemDesp2.ContainsKey(20001)));

            var strong = (List<object>)((Dictionary<object, object>)heard[InterClientEvent.NOTIFY_ITEM_STRONG_INFO])["info"];
            // The info string is split on semicolons into entries and each entry on commas into
            // fields.
            Assert.Equal(new[] { new[] { "1", "2" }, new[] { "3", "4" } }, strong.Cast<string[]>());
            Assert.Equal(new[] { "5", "6" }, (string[])((List<object>)((Dictionary<object, object>)heard[InterClientEvent.NOTIFY_GEM_FUSION_INFO])["info"])[0]);
            var gift = (Dictionary<object, object>)heard[InterClientEvent.NOTIFY_SHOW_GIFT_LIST];
            Assert.Equal(new object[] { 2, "剑,盾", 1 }, new[] { gift["type"], gift["itemname"], gift["stat"] });
            // The gift list asks for each item's definition by name.
            var asked = Received("iisi", "iisi");
            Assert.Equal(new object[] { InterMsgID.GET_ITEM_DESP, 0, "剑", 1 }, asked[0]);
            Assert.Equal(new object[] { InterMsgID.GET_ITEM_DESP, 0, "盾", 1 }, asked[1]);

            var ui = (Dictionary<object, object>)heard[3328];
            Assert.Equal(new object[] { 72, 100, "hello" }, new[] { ui["windowid"], ui["talkid"], ui["msg"] });
            Assert.Equal(100, heard[1]);
            var character = ((List<InterCharacter>)heard[InterClientEvent.NOTIFY_CHARACTER_LIST]).Single();
            Assert.Equal((3, "战士", 12, 200), (character.mID, character.mName, character.mLevel, character.mGhostGender));
            InterItemDef def = client.mItemDesp2[20001];
            Assert.Equal(("铁盔", 9, 2, 100005, 5, 10, "头盔"), (def.mName, def.mIconID, def.mQuality, def.SubType, def.mDCMax, def.mMaxHp, def.mDesp));
        }

        [Fact]
        public void ClosedClearsTheSocketAndAFailingSendReportsADisconnect()
        {
            // Closed drops the socket at once, and the server then sees the connection end.
            client.Closed();
            Assert.Null(client.mSock);
            Assert.True(UnityHost.RunUntil(() => server.Connections == 0));
            client.IconTalk("dblb", "", "100");
            // The pause gives the failing send time to report, and the Step hands the event to the
            // listeners.
            Thread.Sleep(300);
            UnityHost.Step();
            // Closing on purpose is no disconnect; the send after it is.
            Assert.Equal(new object[] { "SendMsg" }, disconnects);
        }

        [Fact]
        public void ARefusedConnectAndAServerThatClosesAreDisconnects()
        {
            int port;
            using (var other = new GameServer(ByteArray.ReadFrame))
            {
                port = other.Port;
                // This client stays connected while its server is disposed at the end of the using
                // block.
                new InterClient().TheInit("127.0.0.1", port);
                Assert.True(UnityHost.RunUntil(() => other.Connections == 1));
            }
            Assert.True(UnityHost.RunUntil(() => disconnects.Count == 1));
            // Nothing listens on the port any more, so this connect is refused.
            new InterClient().TheInit("127.0.0.1", port);
            Assert.True(UnityHost.RunUntil(() => disconnects.Count == 2));
            // Each payload names where the failure was seen: receive for the server that closed,
            // TheInit for the refused connect.
            Assert.Equal(new object[] { "receive", "TheInit" }, disconnects);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using InterMsg;
using UnityEngine;
using Xunit;
using ZalvaNo;
using static Msgtype.eMsgType;
using static UIMsgReceive;
using W = InterWindowsID;

namespace Game.Tests
{
    /// <summary>A full-screen window as a test registers it: it notes the calls it gets.</summary>
    public class NotedWindow : MonoBehaviour
    {
        internal List<string> calls = new List<string>();
        void Init(object p) { calls.Add("Init " + p); }
        void SetBGTex(object p) { calls.Add("SetBGTex " + p); }
        void HeChengResult(object p) { calls.Add("HeChengResult " + p); }
        void Clear() { calls.Add("Clear"); }
        void SetData(object p) { calls.Add("SetData"); }
    }

    /// <summary>UIMsgReceive routing messages and server replies to its panels; FullShiledMgr's windows.</summary>
    public class UIRoutingTests : ServerTest
    {
        UIMsgReceive r { get { return receive; } }
        FullShiledMgr mgr { get { return r.fullShiledMgr; } }

        void Ui(Msgtype.eMsgType type, object param = null) { r.uiToui(new InterSource.Msgparam((int)type, param)); }
        void Reply(W id, int talkid, string msg) { Push(InterMsgID.UI_REPLY, (int)id, talkid, msg); }
        static void Until(Func<bool> done) { Assert.True(UnityHost.RunUntil(done)); }
        void Bundles(params string[] names) { foreach (string b in names) Bundle(b); }

        // A panel's bundle; its UILabel fields are labels on its own object.
        T Panel<T>(string bundle) where T : Component
        {
            T panel = Bundle(bundle, typeof(T)).GetComponent<T>();
            foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(UILabel)))
                f.SetValue(panel, panel.gameObject.AddComponent<UILabel>());
            return panel;
        }
        static string Text(GameObject panel) { return panel.GetComponent<UILabel>().text; }
        List<string> Calls() { return mgr.GetComponentInChildren<NotedWindow>().calls; }

        // Nothing threw or failed to load on the way.
        public override void Dispose()
        {
            try { Assert.Equal("", string.Join("\n", logs.Where(l => l.StartsWith("Exception") || l.StartsWith("Error")))); }
            finally { base.Dispose(); }
        }

        [Fact]
        public void FullScreenWindowsOpenByMenuNameTakeUpdatesAndClose()
        {
            Hot("menu_others.json", "[{\"Name\":\"商店\",\"Path\":\"-\",\"SubMenus\":[{\"Name\":\"充值\",\"Path\":\"chongzhipanel\"}]},"
                + "{\"Name\":\"锻造\",\"Path\":\"forgepanel\"},{\"Name\":\"抽奖\",\"Path\":\"drawpanel\"},"
                + "{\"Name\":\"组队\",\"Path\":\"drawpanel\"},{\"Name\":\"翅膀\",\"Path\":\"drawpanel\"}]");
            Panel<NotedWindow>("chongzhipanel");
            UIScene.Add<NotedWindow>(Panel<NotedWindow>("forgepanel").gameObject, "宝石合成");
            Panel<NotedWindow>("drawpanel");
            Panel<NewToast>("toastpanel");

            // Direction 0 opens a window over the main panels; a reply updating it leaves them, and then an open toast.
            Ui(TEAM_FAST);
            Until(() => mgr.isOpen("组队"));
            r.uiToui(new InterSource.Msgparam(1, 0, new FullShieldWindowMsg("翅膀", null, null)));
            Until(() => mgr.isOpen("翅膀"));
            Reply(W.WingWindow, 0, "");
            Until(() => Calls().Count == 1);
            Assert.True(r.littleMap.gameObject.activeSelf && r._ChatMessage.gameObject.activeSelf);
            Reply(W.ToastTalkWindow, 0, "你好");
            Until(() => r.toastPanel);
            Reply(W.WingWindow, 0, "");
            Until(() => Calls().Count == 2);
            Assert.True(r.toastPanel);

            // A window, found among the sub-menus, opens in place of the main panels and the toast.
            Ui(OPEN_RECHARGE);
            Until(() => mgr.isOpen("充值"));
            Assert.False(r.littleMap.gameObject.activeSelf || r.toastPanel);
            // Replies and FULL_UPDATE call the open window; an update of a window not open is dropped.
            Reply(W.ShopChongzhiBYFS, 0, "shop.png");
            Reply(W.ShopChongzhiBYFS, 1, "bg.png");
            Until(() => Calls().Count > 0);
            Ui(FULL_UPDATE, new FullShieldUpdateMsg("充值", null, "SetBGTex", "ad.png"));
            Assert.Equal(new[] { "SetBGTex bg.png", "SetBGTex ad.png" }, Calls());

            // Another window replaces it: its parameter goes to Init, a sub-menu's update to that child.
            r.uiToui(new InterSource.Msgparam(1, 0, new FullShieldWindowMsg("锻造", null, "p")));
            Until(() => mgr.isOpen("锻造"));
            Assert.Equal(new[] { "Init p" }, Calls());
            Reply(W.ForgeWindow, 1, "ok");
            List<string> sub = mgr.transform.Find("forgepanel(Clone)/宝石合成").GetComponent<NotedWindow>().calls;
            Until(() => sub.Count > 0);
            Assert.Equal(new[] { "HeChengResult ok" }, sub);

            Ui(OPEN_DRAW);
            Until(() => mgr.isOpen("抽奖"));
            r.uiToui(new InterSource.Msgparam(1, 1, null));
            UnityHost.Step();
            Assert.True(mgr.transform.childCount == 0 && !mgr.isOpen("抽奖"));
        }

        [Fact]
        public void TipsOpenOneEachAndCloseDeletedHiddenOrAllTogether()
        {
            Panel<ActivityTips>("activitytips");
            Panel<ActivateTips>("activatetips");
            Panel<EquipTips>("equiptips");
            Bundles("teamsmalltips", "loginpanel");
            foreach (var t in new[] { NOTICE_ACT, NOTICE_AVA, NOTICE_EQUIP, NOTICE_TEAM_SMALL, NOTICE_TEAM_SMALL })
                Ui(t, "剑");
            Until(() => r.mTSTIPSList.Count == 2 && r.activityTipsPanel && r.activateTipsPanel && r.equipTipsPanel);
            Ui(NOTICE_ACT);
            Assert.Equal(new[] { ACTIPS, AVATIPS, EQTIPS, TSTIPS, TSTIPS }, r.TipsNum);
            Assert.Equal("剑", r.equipTipsPanel.GetComponent<EquipTips>().mEquip);

            // CLOSE_ACT's false hides the tip; small-team tips close oldest first.
            GameObject firstTeam = r.mTSTIPSList[0];
            Ui(CLOSE_ACT, false);
            Ui(CLOSE_TEAM_SMALL);
            UnityHost.Step();
            Assert.True(!r.activityTipsPanel.activeSelf && !firstTeam && r.mTSTIPSList.Count == 1);
            Assert.Equal(new[] { AVATIPS, EQTIPS, TSTIPS }, r.TipsNum);
            Ui(CLOSE_ALLKNOW);
            UnityHost.Step();
            Assert.True(!r.activityTipsPanel && !r.activateTipsPanel && !r.equipTipsPanel && r.mTSTIPSList.Count == 0);

            // Going back to login closes them too, and the chat.
            Ui(NOTICE_EQUIP, "盾");
            Ui(NOTICE_TEAM_SMALL);
            Until(() => r.equipTipsPanel && r.mTSTIPSList.Count == 1);
            r._ChatMessage.mChatList.Add("hi");
            Ui(BACK_LIGIN);
            Until(() => r.loginPanel);
            Assert.True(!r.equipTipsPanel && r.mTSTIPSList.Count == 0 && r._ChatMessage.mChatList.Count == 0);
        }

        [Fact]
        public void LoginStagesReplaceOneAnotherAndLoadingEndsInTheOfflineCheck()
        {
            Bundles("bgpanel", "loginpanel", "selectserverpanel", "loadingpanel", "nonetworktips", "connectagaintips");
            // The login controller (not running) only shows its static background here.
            GameObject go = UIScene.Child(r.gameObject, "Login");
            go.SetActive(false);
            LoginController login = r._LoginController = go.AddComponent<LoginController>();
            GameObject bg = login.mBg = UIScene.Child(go, "StaticBG");
            (login.StaticBG = bg.AddComponent<UITexture>()).mainTexture = new Texture2D(2, 2);
            bg.SetActive(false);

            Ui(OPEN_LAST_BG);
            Ui(OPEN_NEWLOGIN);
            Until(() => r.bgPanel && r.loginPanel);
            Ui(NO_NETWORK);
            Until(() => r.noNetworkTipsPanel && !r.loginPanel);
            Ui(CONNET_AGAIN);
            Until(() => r.connectAgainTipsPanel && !r.noNetworkTipsPanel);
            Ui(OPEN_NEWLOGIN);
            Until(() => r.loginPanel && !r.connectAgainTipsPanel);
            // The server list opens over the login panel; closing login shows the static background.
            Ui(OPEN_SELECTAREA);
            Until(() => r.selectServerPanel);
            Ui(CLOSE_SELECTAREA);
            Ui(CLOSE_NEWLOGIN);
            UnityHost.Step();
            Assert.True(!r.selectServerPanel && !r.loginPanel && !r.bgPanel.activeSelf && bg.activeSelf);

            // A second OPEN_LODING ends loading: the offline data is asked for 2 s later.
            Ui(OPEN_LODING);
            Until(() => r.loadingPanel);
            Ui(OPEN_LODING);
            Assert.True(r.LoginLoadingTime > 0f);
            Until(() => Sent(InterMsgID.ICON_TALK).Count == 1);
            Assert.True(Sent(InterMsgID.ICON_TALK)[0].readUTF() == "lxgj" && Time.time >= 2f + r.LoginLoadingTime);
        }

        [Fact]
        public void ServerRepliesReachTheirPanelsParsed()
        {
            Hot("menu_others.json", "[{\"Name\":\"离线经验\",\"Path\":\"offlinepanel\"}]");
            Panel<NotedWindow>("offlinepanel");
            Panel<NewToast>("toastpanel");
            Panel<DiscountShopping>("discountshopping");
            Global.mInterClient.mMainCharacter.mLoadtime = 600;
            LittleMap.OffDeadTime = 0;

            // Offline exp "exp#time;...?" opens its window; the deadline is the time less the load time.
            Reply(W.OfflineWindow, 3, "500#3600;?x");
            Until(() => mgr.isOpen("离线经验"));
            Reply(W.OfflineWindow, 4, "");
            Until(() => Calls().Count > 0);
            Assert.Equal(new[] { "Clear" }, Calls());
            // A later one keeps the deadline; discounts "id:discount@..." are read up to '#'.
            Reply(W.OfflineWindow, 3, "500#9000;?x");
            Reply(W.DiscountShow, 0, "3:80@5:90@#7:10@");
            Until(() => r.discountList.Count > 0);
            Assert.Equal(new[] { (3, 80), (5, 90) }, r.discountList.Select(d => (d.id, d.discount)));
            Assert.Equal(3000, LittleMap.OffDeadTime);
            // "1?" ends the offline time and hides its button.
            Reply(W.OfflineWindow, 2, "1?");
            Until(() => LittleMap.OffDeadTime == 0);
            Assert.False(r.littleMap.OffLineButton.activeSelf);

            Reply(W.ToastTalkWindow, 0, "你好");
            Until(() => r.toastPanel);
            Assert.Equal("你好", Text(r.toastPanel));
            // The discount shop's goods are dropped until talkid 1 opens it (in the toast's place).
            Reply(W.DiscountShopping, 0, "早");
            Reply(W.DiscountShopping, 1, "");
            Until(() => r.discountShoppingPanel);
            Assert.True(Text(r.discountShoppingPanel) == "" && !r.toastPanel);
            Reply(W.DiscountShopping, 0, "1:2");
            Until(() => Text(r.discountShoppingPanel) == "1:2");
        }

        [Fact]
        public void FunctionLevelsComeFromTheSavedOrBuiltInTableElseAreAskedFor()
        {
            Resources.assets["FunctionLevel/FunLevel"] = new TextAsset("2#0_10;5_30;");
            // "version?...": the built-in table 2 is new enough for version 2.
            Reply(W.FunctionLevel, 0, "2?x");
            Until(() => r.FunctionLevel.Count == 2);
            Assert.Equal(30, r.FunctionLevel["翅膀"]);

            // For version 3 the table is asked for; its answer applies and is saved, then used.
            Reply(W.FunctionLevel, 0, "3");
            Until(() => Sent(InterMsgID.ICON_TALK).Count == 1);
            Assert.Equal("FunctionLevel", Sent(InterMsgID.ICON_TALK)[0].readUTF());
            Reply(W.FunctionLevel, 1, "3#0_12;7_40?");
            Until(() => r.FunctionLevel.Count == 3);
            Assert.Equal("3#0_12;7_40", PlayerPrefs.GetString("FunctionLevel"));
            r.FunctionLevel.Clear();
            Reply(W.FunctionLevel, 0, "3");
            Until(() => r.FunctionLevel.Count == 2);
            Assert.Equal(new Dictionary<string, int> { { "技能", 12 }, { "排行", 40 } }, r.FunctionLevel);
            Assert.Single(Sent(InterMsgID.ICON_TALK));
        }

        [Fact]
        public void TheTaskListAndDialogsOpenRefreshAndClose()
        {
            Panel<TaskController>("taskpanel");
            XmlDataParse xml = r._xmlDataParse;
            Ui(TASK_TABLK_OPEN);
            Until(() => r.taskPanel && r.UIPanelState == TASKPANEL);
            xml.mTaskXml = "<taskroot><t>杀狼</t><t>采药</t></taskroot>";
            Ui(REFRESH_TASKBARS);
            Assert.Equal("杀狼\n采药", Text(r.taskPanel));

            // A task dialog takes the list's place until hidden.
            xml.mDialogHtml = "<taskroot>对话</taskroot>";
            Ui(TASK_SHOW_DIALOGUE, xml.mDialogHtml);
            UnityHost.Step();
            Assert.True(!r.taskPanel && r._dialogController.gameObject.activeSelf && r.UIPanelState == DIALOGPANEL);
            Assert.Equal(xml.mDialogHtml, r._dialogController.mContentLabel.text);
            Ui(TASK_HIDE_DIALOGUE);
            Assert.True(!r._dialogController.gameObject.activeSelf && r._dialogController.mContentLabel.text == "");

            // An item dialog needs the player on the map.
            Ui(TASK_SHOW_DIALOGUE, "<window>药</window>");
            Assert.False(r._dialogControllerSpecial.gameObject.activeSelf);
            DisplayMap.mTarget = new GameObject("me").AddComponent<MapGhost>();
            Ui(TASK_SHOW_DIALOGUE, "<window>药</window>");
            Assert.Equal("<window>药</window>", r._dialogControllerSpecial.mContentLabel.text);
            Ui(TASK_HIDE_DIALOGUE);
            Assert.True(!r._dialogControllerSpecial.gameObject.activeSelf && r.UIPanelState == 0);
        }

        [Fact]
        public void DeathGreysTheUIAndRebirthRestoresTheMasksAndShowsTheGift()
        {
            Bundle("revivalpanel");
            Panel<DeadGift>("deadgiftpanel");
            // Kill info "killer||equipment".
            Reply(W.KillMeWindow, 0, "张三||屠龙刀");
            Until(() => r.DeadGiveEquip == "屠龙刀" && r.WhoKillMe == "张三");
            Ui(SHOW_DEAD_TIP);
            Until(() => r.IsDie && r._GameCameraEffect.enabled);
            GameObject revival = r.RevivalPanel;

            Ui(REBORN);
            Until(() => r.DeadGiveEquip == "");
            Assert.True(!revival && !r.IsDie && !r._GameCameraEffect.enabled && r.WhoKillMe == "");
            Assert.Equal((512, 512), (r._UICamera.eventReceiverMask, r._Camera.cullingMask));
            Assert.Equal("屠龙刀", Text(r.Windows.transform.Find("deadgiftpanel(Clone)").gameObject));
        }

        [Fact]
        public void CountdownsAndSmallWindowsOpenAndClose()
        {
            Bundles("pkcounttime", "smallassistantpanel");
            Panel<DungeonsPanel>("dungeonspanel");
            Panel<NewFunctionTipsSpecial>("newfunctiontipsspecial");
            Ui(OPEN_PKCOUNTTIME, 10);
            Until(() => r.pkcountopenFlag);
            Ui(CLOSE_PKCOUNTTIME);
            Assert.True(!r.pkcountopenFlag && !r.pkcounttimePanel);

            Ui(OPEN_DUNGEONS_TIME, 30);
            Until(() => r.dungeonsPanel);
            Assert.Equal("30", Text(r.dungeonsPanel));
            Ui(OPEN_ASSISTANT);
            Until(() => r.smallAssistantPanel && !r.dungeonsPanel);
            Ui(CLOSE_ASSISTANT);
            Assert.Null(r.smallAssistantPanel);

            // A new function waits while the guide is up, then shows; the next one ends it.
            r.GuidePanel = new GameObject("Guide");
            Ui(NEW_FUNCTION, "翅膀");
            Assert.Equal("翅膀", r.DelayNewFunctionParam);
            r.GuidePanel = null;
            Ui(NEW_FUNCTION, "翅膀");
            Until(() => r.mNewFunctionTipsSpecial);
            Assert.Equal("翅膀", Text(r.mNewFunctionTipsSpecial.gameObject));
            Ui(OPEN_DUNGEONS_TIME, 5);
            Ui(NEW_FUNCTION, "坐骑");
            UnityHost.Run(20);
            Assert.True(!r.mNewFunctionTipsSpecial && !r.dungeonsPanel && r.DelayNewFunctionParam == "");
        }

        [Fact]
        public void WhatOnlyUIMsgReceiveStartsRuns()
        {
            // The VIP countdown asks for the VIP info once, when no time is left.
            Global.mInterClient.mMainCharacter.mVip = 3;
            r.VIPTIME = 1;
            r.LoginTime = DateTime.Now.ToUniversalTime().Ticks;
            Until(() => r.VIPTIME < 0);
            UnityHost.Run(60);
            Assert.Equal(3, Sent(16262).Single().readInt());

            // Activity points: a gain is shown, no gain moves the bar, no type sets the maximum.
            foreach (var p in new[] { ("a", "addpoint", 5), ("a", "addpoint", 0), ("", "addCnt", 220) })
                MsgDispatch.SendMsg(EventKey.ActivityLevelChange, new Dictionary<string, object> { { "allpoint", 110 }, { "addtype", p.Item1 }, { p.Item2, p.Item3 } }, true);
            Assert.Equal(("+5", 5, -40f, 110, 220), (r._xmlDataParse.mLivenessAddLabel.text, r.Liveaddpoint,
                r._xmlDataParse.mLivenessPanel.baseClipRegion.y, DisplayMap.mAllActivityLevelPoint, DisplayMap.mMaxActivityLevelPoint));

            // Power: the first report shows nothing; a change animates and replaces the older one.
            r.Res_PowerAnimation = Panel<PowerAnimation>("power").gameObject;
            r.PowerPanelTransform = r.transform;
            GameObject top = UIScene.Child(r.gameObject, "LeftTop");
            (r._DisplayGround = top.AddComponent<DisplayGround>())._LeftTopController = top.AddComponent<LeftTopController>();
            r._DisplayGround._LeftTopController.mPowerLabel = top.AddComponent<UILabel>();
            foreach (int[] p in new[] { new[] { 0, 100 }, new[] { 100, 150 }, new[] { 150, 120 } })
                MsgDispatch.SendMsg(EventKey.MainPowerChange, new Dictionary<object, object> { { "oldAllce", p[0] }, { "newAllce", p[1] } }, true);
            UnityHost.Step();
            Assert.Equal(new[] { "-30" }, r.transform.Cast<Transform>().Select(t => t.GetComponent<PowerAnimation>()).Where(a => a).Select(a => a.mChangeLabel.text));
            Assert.Equal("120", Text(top));

            Global.Alert("防沉迷");
            Assert.True(r.FCM.activeSelf && r.mChinaLimitTipsLab.text == "防沉迷");

            // A disconnect on the map offers to reconnect; before the map it goes back to login.
            Bundles("connectagaintips", "loginpanel");
            DisplayMap.mTarget = new GameObject("me").AddComponent<MapGhost>();
            MsgDispatch.SendMsg(InterClientEvent.NOTIFY_DISCONNECT, "receive", true);
            Until(() => r.connectAgainTipsPanel);
            Assert.Equal((5, 1f), (DisplayMap.mConnectState, UICamera.mainCamera.orthographicSize));
            DisplayMap.mTarget = null;
            MsgDispatch.SendMsg(InterClientEvent.NOTIFY_DISCONNECT, "receive", true);
            Until(() => r.loginPanel && !r.connectAgainTipsPanel);
        }
    }
}

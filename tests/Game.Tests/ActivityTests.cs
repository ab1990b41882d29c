/*
 * Drives the activity window and the title buttons through the fake frame loop. Each test builds
 * the UI objects by hand and steps frames with UnityHost.RunUntil until the scripts have sent a
 * request. It then answers with Push and checks labels, sprites, positions and which objects are
 * active. Requests are read back through Got, which turns every recorded message of one id into a
 * comma-joined string. Talked matches whole ICON_TALK strings. A false result from RunUntil means
 * the condition never held within its frame limit, so each assert on it fails rather than hangs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InterMsg;
using UnityEngine;
using Xunit;
using static Game.Tests.UIScene;

namespace Game.Tests
{
    /// <summary>Activity windows (NewNetPanel and its parts) and the title buttons (NewTitlePanel),
    /// answered by the game server stand-in through InterClient and MsgDispatch.</summary>
    public class ActivityTests : ServerTest
    {
        // The requests the server got with this id, each as its fields ('i' int, 's' string) joined by ','.
        List<string> Got(int id, string shape)
        {
            // Fields are read in shape order: 's' reads a string, and any other character reads an
            // int. So shape "sss" over the strings xshd, empty and 100 yields "xshd,,100".
            return Sent(id).Select(ba => string.Join(",", shape.Select(c => c == 's' ? ba.readUTF() : ba.readInt().ToString()))).ToList();
        }

        /// <summary>
        /// The match is on the whole joined string, so "xshd,,100" needs an empty middle field and
        /// will not match "xshd,x,100".
        /// </summary>
        bool Talked(string talk) { return Got(InterMsgID.ICON_TALK, "sss").Contains(talk); }

        // A clickable object whose click calls method on its own scripts (NGUI's UIButtonMessage).
        static GameObject Clickable(GameObject go, string method)
        {
            // It returns the same object so a new GameObject can be made clickable in one
            // expression, as the special-button test does.
            go.AddComponent<BoxCollider>();
            go.AddComponent<UIButtonMessage>().functionName = method;
            return go;
        }

        static RechargeItem Reward()
        {
            // This is built as a prefab, outside the scene. ItemTex is where the test later
            // expects the fetched icon, and Num is where it expects the item count.
            RechargeItem item = UnityHost.Prefab("Reward").AddComponent<RechargeItem>();
            item.ItemTex = Add<UITexture>(item.gameObject, "Tex");
            item.Num = Add<UILabel>(item.gameObject, "Num");
            return item;
        }

        static NewNetRightPanel RightPanel(GameObject parent, string name)
        {
            // Rows of a page are expected under the "Scroll" child, which is why RightScrollTran
            // points there; the first test finds them as Scroll/Row(Clone)_n.
            NewNetRightPanel panel = Add<NewNetRightPanel>(parent, name);
            panel.rightScrollBar = Add<UIScrollBar>(panel.gameObject, "Bar");
            panel.RightScrollTran = Add<UIScrollView>(panel.gameObject, "Scroll").transform;
            Add<UIScrollView>(panel.gameObject, "shang_panel_texture");
            panel.item = Reward();
            return panel;
        }

        static NewButtonEvent NetButton(GameObject parent, string name)
        {
            // The UISprite carries the state the first test reads, for example "yilingqu" on a
            // row's netb_do.
            NewButtonEvent button = Add<NewButtonEvent>(parent, name);
            button.gameObject.AddComponent<UISprite>();
            button.descOfBtn = Add<UILabel>(button.gameObject, "Desc");
            Clickable(button.gameObject, "OnClickRightBtn");
            return button;
        }

        // The activity window: tab list request "xshd" 100, pages in window 200, panels libao and other.
        NewNetPanel NetPanel()
        {
            GameObject tab = UnityHost.Prefab("Tab");
            NewLeftTabButton button = tab.AddComponent<NewLeftTabButton>();
            button.ButtonBG = Add<UISprite>(tab, "BG");
            button.ButtonFont = Add<UILabel>(tab, "Font");
            button.ButtonFont.text = "活动";
            // NumBG holds the tab's count badge, and NumLabel shows the count. The first test
            // expects it hidden when a tab's count is 0.
            button.NumBG = Child(tab, "NumBG");
            button.NumLabel = Add<UILabel>(button.NumBG, "Num");
            Clickable(tab, "Button_Click");

            GameObject row = UnityHost.Prefab("Row");
            NewRightObjectPre pre = row.AddComponent<NewRightObjectPre>();
            Add<UILabel>(row, "netl_name");
            NetButton(row, "netb_do");
            pre.neti_Parent = Child(row, "neti_items").transform;
            pre.itemPre = Reward();
            // Rows hold up to several rewards under neti_items; the test checks their counts in
            // order, not their spacing.
            pre.mItemDistanceNum = 80;

            NewNetPanel panel = new GameObject("NewNetPanel").AddComponent<NewNetPanel>();
            panel.ButtonPrefab = tab;
            panel.ButtonTran = Child(panel.gameObject, "Tabs").transform;
            panel.IsLeft = true;
            // With LocalY 200 and BtnOfDistanceNum 60, the second tab is expected at y 140, one
            // step of 60 below 200.
            panel.LocalY = 200;
            panel.BtnOfDistanceNum = 60;
            panel.TalkLuaName = "xshd";
            panel.TalkLuaFunction = 100;
            panel.LuaWindowId = 200;
            // Tab talks are this prefix plus the tab's code: the segment with code cz and id 11 is
            // sent as "xshd_cz,,11".
            panel.luaFileName = "xshd_";
            GameObject right = Child(panel.gameObject, "RightPanel");
            NewNetRightPanel libao = RightPanel(right, "libao");
            libao.AllRightItemPre = row;
            libao.IsVertical = true;
            // With IsVertical set, the second row is expected at y −90.
            libao.LocalScaleNum = -90;
            Add<UILabel>(libao.gameObject, "netl_title");
            NetButton(libao.gameObject, "netb_get");
            Add<UITexture>(libao.gameObject, "nett_bg");
            // neti_reward gets the page-level reward, and the test expects exactly one child there
            // even after the page is sent twice.
            Child(libao.gameObject, "neti_reward");
            // The second page exists so the test can check that only the named page is left
            // active.
            RightPanel(right, "other");
            return panel;
        }

        /// <summary>
        /// AllButtons is looked up by key. Key 1 is the first tab of the reply and key 2 the
        /// second.
        /// </summary>
        NewLeftTabButton Tab(NewNetPanel panel, int i) { return panel.AllButtons[i]; }

        [Fact]
        public void TheActivityWindowBuildsItsTabsFillsTheNamedPageAndSendsClicks()
        {
            // The banner and the icon file get 64×32 and 48×48 images, the sizes the asserts below
            // read back.
            File.WriteAllBytes(Hot("res/banner.bytes", ""), Png(64, 32));
            File.WriteAllBytes(Write("res/data/i/9.png", ""), Png(48, 48));
            NewNetPanel panel = NetPanel();
            Assert.True(UnityHost.RunUntil(() => Talked("xshd,,100")));

            // Each '#' segment after head is label_code_id_count, and "?" closes the list. For
            // example, 充值_cz_11_2 gives the label 充值, a count badge of "2", and, being the first
            // tab, an immediate talk "xshd_cz,,11". The tab 登录_dl_12_0 has a count of 0, so its
            // badge is hidden.
            Push(InterMsgID.UI_REPLY, 100, 100, "head#充值_cz_11_2#登录_dl_12_0?_||");
            Assert.True(UnityHost.RunUntil(() => Talked("xshd_cz,,11")));
            Assert.Equal(new[] { "充值", "登录" }, panel.AllButtons.Values.Select(t => t.ButtonFont.text));
            // The selected first tab shows the zianniu sprite and the unselected one shows
            // zuoan_hei.
            Assert.Equal(new[] { "zianniu", "zuoan_hei" }, panel.AllButtons.Values.Select(t => t.ButtonBG.spriteName));
            Assert.Equal(new Vector3(0, 140, 0), Tab(panel, 2).transform.localPosition);
            Assert.Equal("2", Tab(panel, 1).NumLabel.text);
            Assert.False(Tab(panel, 2).NumBG.activeSelf);

            // The page name comes before '#'. After "netp.", rows are split by '$', and within a
            // row each field is name@value joined by '?'. An items value lists idxcount pairs
            // split by '|'. After '%' come the page's own fields. So row 1 gets two rewards with
            // counts 5 and 1, and the page title becomes 七日礼包.
            string libao = "libao#netp.netl_name@甲?netb_do@xshd_lq1_L?neti_items@20001x5|20001x1$netl_name@乙"
                + "%netl_title@七日礼包?netb_get@xshd_get?nett_bg@banner?neti_reward@20001x2?_||";
            // The 11 is the id of the selected tab, the same id its talk carried.
            Push(InterMsgID.UI_REPLY, 200, 11, libao);
            Transform page = panel.transform.Find("RightPanel/libao");
            Assert.True(UnityHost.RunUntil(() => page.gameObject.activeSelf));
            Assert.False(panel.transform.Find("RightPanel/other").gameObject.activeSelf);
            Assert.Equal("七日礼包", page.Find("netl_title").GetComponent<UILabel>().text);
            Assert.Equal(64, page.Find("nett_bg").GetComponent<UITexture>().mainTexture.width);
            Transform row1 = page.Find("Scroll/Row(Clone)_1"), row2 = page.Find("Scroll/Row(Clone)_2");
            Assert.Equal(new[] { "甲", "乙" }, new[] { row1, row2 }.Select(r => r.Find("netl_name").GetComponent<UILabel>().text));
            Assert.Equal(new Vector3(0, -90, 0), row2.localPosition);
            Assert.Equal("yilingqu", row1.Find("netb_do").GetComponent<UISprite>().spriteName);
            Assert.Equal(new[] { "5", "1" }, row1.Find("neti_items").Cast<Transform>().Select(t => t.GetComponent<RechargeItem>().Num.text));
            // The same page again replaces its reward item.
            Push(InterMsgID.UI_REPLY, 200, 11, libao.Replace("七日礼包", "七日大礼"));
            Assert.True(UnityHost.RunUntil(() => page.Find("netl_title").GetComponent<UILabel>().text == "七日大礼"));
            // Since UnityHost removes destroyed objects only at the end of Step, one more frame
            // lets any replacement finish before the child count is checked.
            UnityHost.Step();
            RechargeItem reward = page.Find("neti_reward").GetComponentInChildren<RechargeItem>();
            Assert.Equal(1, page.Find("neti_reward").childCount);
            Assert.Equal("2", reward.Num.text);

            // The rewards ask for their item's definition; its icon then comes from the resource server.
            Assert.True(UnityHost.RunUntil(() => Got(InterMsgID.GET_ITEM_DESP, "isi").Contains("20001,,0")));
            // Only the id and the 9 are checked by this test, through the icon path 9.png
            // requested below.
            Push(InterMsgID.ITEM_DESP, 20001, "铁盔", 9, 2, 100005, 40, 2, 5, 0, 0, 0, 0, 0, 0, 0, 0, 10, 0, "头盔");
            Assert.True(UnityHost.RunUntil(() => reward.ItemTex.mainTexture != null));
            Assert.Equal(48, reward.ItemTex.mainTexture.height);
            Assert.Contains(web.Requests, r => r.Path == "/res/data/i/9.png");

            // Click returns true when the click was delivered. Clicking tab 2 should send its talk
            // "xshd_dl,,12" and make 12 the panel's LuaTalkId.
            Assert.True(UICamera.Click(Tab(panel, 2).gameObject));
            // The button value xshd_get is expected to be sent as talk "xshd,,get", split at the
            // underscore.
            Assert.True(UICamera.Click(page.Find("netb_get").gameObject));
            Assert.True(UnityHost.RunUntil(() => Talked("xshd_dl,,12") && Talked("xshd,,get")));
            Assert.Equal(12, panel.LuaTalkId);
            Assert.Equal("zianniu", Tab(panel, 2).ButtonBG.spriteName);

            // Each RefreshNum lowers the badge by one: the count goes 2, 1, and at 0 the badge is
            // hidden.
            Tab(panel, 1).RefreshNum();
            Assert.Equal("1", Tab(panel, 1).NumLabel.text);
            Tab(panel, 1).RefreshNum();
            Assert.False(Tab(panel, 1).NumBG.activeSelf);
        }

        [Fact]
        public void AShortTabSegmentKeepsItsTextAndAListWithoutQuestionMarkMakesNoTabs()
        {
            NewNetPanel panel = NetPanel();
            // This first frame runs Start before the reply is pushed.
            UnityHost.Step();
            // "单" has no underscores, so its tab keeps the prefab's text 活动 and gets an empty
            // ButtonMSG, while the second segment still makes a normal tab.
            Push(InterMsgID.UI_REPLY, 100, 100, "head#单#登录_dl_12_0?");
            Assert.True(UnityHost.RunUntil(() => panel.AllButtons.Count == 2));
            Assert.Equal("活动", Tab(panel, 1).ButtonFont.text);
            Assert.Equal(string.Empty, Tab(panel, 1).ButtonMSG);

            // With no '?' the reply makes no tabs, and the two tabs from the previous reply must
            // be removed, down to zero children under ButtonTran.
            Push(InterMsgID.UI_REPLY, 100, 100, "head#充值_cz_11_2");
            Assert.True(UnityHost.RunUntil(() => panel.AllButtons.Count == 0 && panel.ButtonTran.childCount == 0));
        }

        [Fact]
        public void ASpecialButtonOpensTheShopOrTheWindowItIsNamedFor()
        {
            // The menu entry ties the name 首充 to the window path shouchongpanel, which the click
            // below is expected to open.
            Hot("menu_others.json", "[{\"Name\":\"首充\",\"Path\":\"shouchongpanel\"}]");
            Bundle("shouchongpanel");
            // The object names choose the action: 商城 asks for the shop, and 首充 opens the window
            // listed for it.
            GameObject shop = Clickable(new GameObject("商城"), "ClickSpecialBtn");
            GameObject first = Clickable(new GameObject("首充"), "ClickSpecialBtn");
            shop.AddComponent<NewSpecialBtn>();
            first.AddComponent<NewSpecialBtn>();
            UnityHost.Step();

            UICamera.Click(shop);
            // Opening the shop should send both the talk "czhd,,1000" and a VCOIN_SHOP_LIST
            // request with two zeros.
            Assert.True(UnityHost.RunUntil(() => Talked("czhd,,1000") && Got(InterMsgID.VCOIN_SHOP_LIST, "ii").Contains("0,0")));
            UICamera.Click(first);
            Assert.True(UnityHost.RunUntil(() => receive.fullShiledMgr.isOpen("首充")));
        }

        // The title bar: buttons 七日 (talk 1), 首充 (talk 2), 限时 (talk 3); their times come in window 300.
        NetTitleButton[] TitlePanel()
        {
            NewTitlePanel panel = new GameObject("Title").AddComponent<NewTitlePanel>();
            // Only replies for window 300 reach these buttons, and a reply's id picks the button
            // with that talkID.
            panel.netBack_Datas = new[] { new NewTitlePanel.netBackData { windowsID = 300, tag = "button" } };
            return new[] { "七日", "首充", "限时" }.Select((name, i) =>
            {
                // Each button sits under its own Slot child, so a button's grandparent is the
                // Title object.
                NetTitleButton button = Add<NetTitleButton>(Child(panel.gameObject, "Slot" + i), name);
                button.talkID = i + 1;
                button.gameObject.AddComponent<BoxCollider>();
                Add<UILabel>(button.gameObject, "Label");
                return button;
            }).ToArray();
        }

        /// <summary>
        /// Times are local and relative to now, so the windows stay valid on any day the test runs.
        /// </summary>
        static string Day(double days) { return DateTime.Now.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss"); }

        [Fact]
        public void TitleButtonsShowWithACountdownOnlyInsideTheirWindowAndOpenTheirWindow()
        {
            Hot("menu_others.json", "[{\"Name\":\"七日\",\"Path\":\"qiripanel\"}]");
            Bundle("qiripanel");
            NetTitleButton[] buttons = TitlePanel();
            Assert.True(UnityHost.RunUntil(() => Talked("allnewaddactivitybutton,,111")));
            Assert.All(buttons, b => Assert.False(b.gameObject.activeSelf));

            // The date window runs from a day ago to 2.0003 days ahead; 0.0003 days is about 26 s,
            // so the countdown starts with "02:00:00:".
            Push(InterMsgID.UI_REPLY, 300, 1, Day(-1) + "|" + Day(2.0003) + "?_||");
            // Empty dates and an all-day time window show the button, with a countdown under one
            // day.
            Push(InterMsgID.UI_REPLY, 300, 2, "||00:00:00|23:59:59");
            // Window 301 is not the panel's window, so button 3 must stay hidden after five
            // frames.
            Push(InterMsgID.UI_REPLY, 301, 3, "||00:00:00|23:59:59");
            Assert.True(UnityHost.RunUntil(() => buttons[0].gameObject.activeSelf && buttons[1].gameObject.activeSelf));
            Assert.StartsWith("02:00:00:", buttons[0].text_time.text);
            Assert.Matches(@"^00:\d\d:\d\d:\d\d$", buttons[1].text_time.text);
            UnityHost.Run(5);
            Assert.False(buttons[2].gameObject.activeSelf);

            Assert.True(UICamera.Click(buttons[0].gameObject));
            Assert.True(UnityHost.RunUntil(() => receive.fullShiledMgr.isOpen("七日")));

            // Hidden and shown again, the panel still refreshes its buttons.
            GameObject title = buttons[0].transform.parent.parent.gameObject;
            // Deactivating and reactivating the title runs OnDisable and OnEnable, after which a
            // new reply must still show button 3.
            title.SetActive(false);
            title.SetActive(true);
            Push(InterMsgID.UI_REPLY, 300, 3, "||00:00:00|23:59:59");
            Assert.True(UnityHost.RunUntil(() => buttons[2].gameObject.activeSelf));
        }

        [Fact]
        public void ADateWindowTakesPrecedenceOverATimeWindow()
        {
            NetTitleButton[] buttons = TitlePanel();
            UnityHost.Step();
            // The date window ended two days ago, so button 1 stays hidden even though its all-day
            // time window would allow it.
            Push(InterMsgID.UI_REPLY, 300, 1, Day(-3) + "|" + Day(-2) + "|00:00:00|23:59:59");
            // Button 2 has only a time window and is shown; waiting for it gives the reply for
            // button 1 the same frames to take effect.
            Push(InterMsgID.UI_REPLY, 300, 2, "||00:00:00|23:59:59");
            Assert.True(UnityHost.RunUntil(() => buttons[1].gameObject.activeSelf));
            UnityHost.Run(5);
            Assert.False(buttons[0].gameObject.activeSelf);
        }
    }
}

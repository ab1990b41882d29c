/*
 * Checks the recharge window, the cumulative-reward panel and the reward list against the game
 * server set up by ServerTest, building each window from a bundle or a new GameObject and wiring
 * its UI fields by hand. Messages the client sends are counted by Got from their leading fields,
 * and server replies are pushed as UI_REPLY or ITEM_DESP frames. PNG files served by the web
 * backend supply the textures. Orders placed through the quicksdk class are read back from
 * QuickSDK.orders, and the log is checked for the payment outcome.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using InterMsg;
using quicksdk;
using UnityEngine;
using Xunit;
using static Game.Tests.UIScene;

namespace Game.Tests
{
    /// <summary>Recharge (ChongZhi, CZPrefab), cumulative reward (CZLB) and reward list (DBTH) windows,
    /// answered by the game server stand-in; billing by the QuickSDK stand-in.</summary>
    public class RechargeTests : ServerTest
    {
        public RechargeTests()
        {
            // Server id 7 and the character name reappear in the order extras as sid, platid and
            // player.
            DisplayMap.mServerId = "7";
            Global.mInterClient.mMainCharacter.mName = "张三";
        }

        // How many received messages with this id begin with these fields.
        int Got(int id, params object[] fields)
        {
            // Each body's fields are read in turn, a string for a string field and an int
            // otherwise, and a body counts only when every given field matches; Got(ICON_TALK,
            // "shopbg", "", "101") reads three strings.
            return Sent(id).Count(ba => fields.All(f => f.Equals(f is string ? (object)ba.readUTF() : ba.readInt())));
        }

        // A blank PNG of that size, served by the web backend.
        void Image(string path, int width, int height)
        {
            // Write creates the file and returns its path, and the PNG bytes then overwrite it.
            File.WriteAllBytes(Write(path, ""), Png(width, height));
        }

        static void OnClick(Component c, string method, GameObject target)
        {
            // The collider lets UICamera.Click hit the object, and the button message calls the
            // named method on the target.
            c.gameObject.AddComponent<BoxCollider>();
            UIButtonMessage button = c.gameObject.AddComponent<UIButtonMessage>();
            button.functionName = method;
            button.target = target;
        }

        // The recharge window from its bundle, opened as OPEN_RECHARGE opens it.
        ChongZhi OpenRecharge()
        {
            // menu_others.json maps the window name to its bundle path, which OPEN_RECHARGE uses
            // to find chongzhipanel.
            Hot("menu_others.json", "[{\"Name\":\"充值\",\"Path\":\"chongzhipanel\"}]");
            ChongZhi window = Bundle("chongzhipanel", typeof(ChongZhi)).GetComponent<ChongZhi>();
            window.DuiHuanLvLabel = Add<UILabel>(window.gameObject, "Rate");
            window.BackGround = Add<UITexture>(window.gameObject, "BG");
            OnClick(window.BackGround, "ADTex_Click", window.gameObject);
            window.mGrid = Add<UIGrid>(window.gameObject, "Grid");
            window.RightPanel = window.mGrid.transform;
            CZPrefab tier = UnityHost.Prefab("CZPrefab").AddComponent<CZPrefab>();
            tier.mMoneyLabel = Add<UILabel>(tier.gameObject, "Money");
            tier.mYuanBaoLabel = Add<UILabel>(tier.gameObject, "YuanBao");
            OnClick(tier, "chongzhi", null);
            window.CZPrefab = tier.gameObject;
            // Eight boxes are set up, one for each tier the window lists.
            for (int i = 0; i < 8; i++) window.BOX.Add(UnityHost.Prefab("Box" + i));

            receive.gameObject.SendMessage("uiToui", new InterSource.Msgparam((int)Msgtype.eMsgType.OPEN_RECHARGE, null));
            Assert.True(UnityHost.RunUntil(() => receive.fullShiledMgr.isOpen("充值")));
            return receive.fullShiledMgr.GetComponentInChildren<ChongZhi>();
        }

        [Fact]
        public void TheRechargeWindowListsItsTiersAndShowsItsBackgroundKeptInTheCacheFolder()
        {
            Image("res/shop/cz.png", 64, 32);
            Image("outside.png", 16, 16);
            ChongZhi window = OpenRecharge();
            Transform grid = window.RightPanel;
            Assert.Equal("1 元 = 10 元宝", window.DuiHuanLvLabel.text);
            Assert.Equal(8, grid.childCount);
            CZPrefab last = grid.GetChild(7).GetComponent<CZPrefab>();
            // The eighth tier shows 5000 money for 50000, ten times as much at the rate of 10, and
            // holds a clone of Box7.
            Assert.Equal(new[] { "￥ 5000", "50000" }, new[] { last.mMoneyLabel.text, last.mYuanBaoLabel.text });
            Assert.NotNull(last.transform.Find("Box7(Clone)"));
            Assert.True(UnityHost.RunUntil(() => grid.GetChild(1).localPosition.x == window.mGrid.cellWidth));
            // On opening, the window asks the server for its background with ICON_TALK shopbg and
            // 101.
            Assert.True(UnityHost.RunUntil(() => Got(InterMsgID.ICON_TALK, "shopbg", "", "101") == 1));

            // Downloaded once and kept in the cache folder; the next time it comes from there.
            string reply = "shop/cz.png#event:czlj?";
            // The reply gives the image path and, after #event:, the name sent when the background
            // is clicked.
            Push(InterMsgID.UI_REPLY, (int)InterWindowsID.ShopChongzhiBYFS, 1, reply);
            Assert.True(UnityHost.RunUntil(() => window.BackGround.width == 64 && File.Exists(Global.APP_Path + "/cache1/shop/cz.png")));
            // Shrinking the width shows that the second reply sets it again from the cached file,
            // while the backend records only one download.
            window.BackGround.width = 1;
            Push(InterMsgID.UI_REPLY, (int)InterWindowsID.ShopChongzhiBYFS, 1, reply);
            Assert.True(UnityHost.RunUntil(() => window.BackGround.width == 64));
            Assert.Single(web.Requests, r => r.Path == "/res/shop/cz.png");

            // Clicking the background sends the event name czlj with 0.
            Assert.True(UICamera.Click(window.BackGround.gameObject));
            Assert.True(UnityHost.RunUntil(() => Got(InterMsgID.ICON_TALK, "czlj", "", "0") == 1));

            // A name leading out of the cache folder is shown but not saved.
            Push(InterMsgID.UI_REPLY, (int)InterWindowsID.ShopChongzhiBYFS, 1, "../outside.png#event:czlj?");
            Assert.True(UnityHost.RunUntil(() => window.BackGround.width == 16));
            Assert.False(File.Exists(Global.APP_Path + "/outside.png"));
        }

        [Fact]
        public void ATierClickPaysItsOrderThroughQuickSDKWhichLeavesItUnpaid()
        {
            GameObject tier = OpenRecharge().RightPanel.GetChild(2).gameObject;
            UnityHost.Step();
            // The first click uses the default channel, giving goods id 21; after channel 29 is
            // set the second click orders 134008.
            Assert.True(UICamera.Click(tier));
            QuickSDK.channel = 29;
            Assert.True(UICamera.Click(tier));
            Assert.True(UnityHost.RunUntil(() => QuickSDK.orders.Count == 2));

            OrderInfo order = QuickSDK.orders[0];
            // The price is the unit price: yuan per diamond.
            Assert.Equal(("21", 50.0, 500, 50.0 / 500), (order.goodsID, order.amount, order.count, order.price));
            Assert.Equal("134008", QuickSDK.orders[1].goodsID);
            // sid|platid|time|sign|scale|player: the sign is the MD5 of the time plus both server ids.
            string[] extras = order.extrasParams.Split('|');
            // Substring(5) drops the leading time= text, and the signed text adds 14, the sum of
            // sid 7 and platid 7: time 1000 would give 1014.
            string time = (long.Parse(extras[2].Substring(5)) + 14).ToString();
            string sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(time))).ToLower();
            // The time entry is left out of the comparison because it changes from run to run.
            Assert.Equal(new[] { "sid=7", "platid=7", "sign=" + sign, "scale=10", "player=张三" }, extras.Where((e, i) => i != 2));
            // The order stays unpaid, so only the unfinished-payment message is logged.
            Assert.True(Logged("支付未完成"));
            Assert.False(Logged("支付成功"));
        }

        [Fact]
        public void TheCumulativeRewardShowsItsItemsWaitsForAMissingDefinitionAndClaims()
        {
            Image("res/data/i/9.png", 40, 40);
            Image("res/data/i/10.png", 48, 48);
            // Item 20001 is known, with icon 9 and quality 2; 20002 is not, so its definition has
            // to be requested.
            Global.mInterClient.mItemDesp2[20001] = new InterItemDef { mTypeID = 20001, mIconID = 9, mQuality = 2 };
            receive.SelectedEffect = receive.Res_ItemEffect = Add<UIAtlas>(receive.gameObject, "Atlas");

            GameObject go = new GameObject("CZLB");
            go.SetActive(false);
            CZLB panel = go.AddComponent<CZLB>();
            panel._UIMsgReceive = receive;
            panel.DuiHuanLv = 10;
            panel.BTMsg = "3";
            panel.TopTip1 = Add<UILabel>(go, "Tip1");
            panel.Need = Add<UILabel>(go, "Need");
            panel.TopTip2 = Add<UILabel>(go, "Tip2");
            panel.Item = UIScene.Child(go, "Items").transform;
            panel.YLQ = UIScene.Child(go, "YLQ");
            panel.LQButton = Add<UISprite>(go, "LQ");
            OnClick(panel.LQButton, "LingQing", go);
            panel.SelectedEffect = Add<UISprite>(go, "Selected");
            SevenDayItem prefab = UnityHost.Prefab("Item").AddComponent<SevenDayItem>();
            prefab.ItemTex = Add<UITexture>(prefab.gameObject, "Tex");
            prefab.Num = Add<UILabel>(prefab.gameObject, "Num");
            prefab.ItemEffect = Add<UISprite>(prefab.gameObject, "Effect");
            Add<UISprite>(prefab.gameObject, "Icon").gameObject.AddComponent<AFItemAtlas>();
            prefab.gameObject.AddComponent<BoxCollider>();
            panel.ItemPrefab = prefab.gameObject;
            go.SetActive(true);

            // The data is E_1000 followed by typeIDxcount entries split by underscores; with
            // DuiHuanLv 10, 1000 shows as 100 needed.
            panel.SetDate("E_1000#20001x1_20002x5_");
            Assert.Equal(("lingqu_a", "100"), (panel.LQButton.spriteName, panel.Need.text));
            SevenDayItem[] items = panel.Item.Cast<Transform>().Select(t => t.GetComponent<SevenDayItem>()).ToArray();
            Assert.Equal(new[] { "1", "5" }, items.Select(i => i.Num.text));
            UnityHost.Step();
            // After a step, each icon uses the receiver's item atlas.
            Assert.Same(receive.ItemAtlas, items[0].transform.Find("Icon").GetComponent<UISprite>().atlas);
            Assert.True(UnityHost.RunUntil(() => items[0].ItemTex.mainTexture != null));
            // Quality 2 gives the effect colour zi.
            Assert.Equal((20001, 40, "zi"), (items[0].TypeID, items[0].ItemTex.mainTexture.width, items[0].EffectColor));

            // 20002 is asked for once and looked for again every 0.5 s until the server's reply lands.
            Assert.True(UnityHost.RunUntil(() => Got(InterMsgID.GET_ITEM_DESP, 20002) == 1));
            // Run(60) lets several retry periods pass, showing that the request is not repeated.
            UnityHost.Run(60);
            Assert.Equal((1, 0), (Got(InterMsgID.GET_ITEM_DESP, 20002), items[1].TypeID));
            // The ITEM_DESP fields are the type id, the name, ints including level 20 and attack 5
            // to 9, ten zeros, and then the description, as the tip text below shows.
            Push(InterMsgID.ITEM_DESP, new object[] { 20002, "金砖", 10, 0, 0, 20, 5, 9 }.Concat(Enumerable.Repeat((object)0, 10)).Concat(new[] { "金光闪闪" }).ToArray());
            Assert.True(UnityHost.RunUntil(() => items[1].ItemTex.mainTexture != null));
            Assert.Equal((20002, 48), (items[1].TypeID, items[1].ItemTex.mainTexture.width));

            Assert.True(UICamera.Click(items[1].gameObject));
            Assert.True(receive.itemTipPanel.gameObject.activeSelf);
            Assert.Equal(20002, receive.itemTipPanel.mItem.mTypeID);
            Assert.Equal("金砖\n<span class=\"i_need_fail\">需要等级:20</span>\n基础属性<br>物攻:<span class=\"i_value_base\">5-9</span>\n物品描述<br>金光闪闪  <br>",
                receive.itemTipPanel.mTipLabel.text);
            // The selection highlight moves onto the clicked item.
            Assert.Equal(new Vector3(173, 0, 0), panel.SelectedEffect.transform.localPosition);

            // Claiming plays the button sound and sends jfdh with BTMsg 3.
            Assert.True(UICamera.Click(panel.LQButton.gameObject));
            Assert.True(receive.UIOpen.isPlaying && receive.UIOpen.clip == receive.buttonsound);
            Assert.True(UnityHost.RunUntil(() => Got(InterMsgID.ICON_TALK, "jfdh", "", "3") == 1));
        }

        [Fact]
        public void TheRewardListShowsRewardsRefreshesTheMatchingOneAndAlertsWhenAllAreClaimed()
        {
            GameObject go = new GameObject("DBTH");
            go.SetActive(false);
            DBTH window = go.AddComponent<DBTH>();
            window.DragPanel = UIScene.Child(go, "Drags").transform;
            window.mScrollBar = Add<UIScrollBar>(go, "Bar");
            DBTHObj prefab = UnityHost.Prefab("Drag").AddComponent<DBTHObj>();
            prefab.Desc = Add<UILabel>(prefab.gameObject, "Desc");
            prefab.Button = Add<UISprite>(prefab.gameObject, "Button");
            prefab.YLQ = UIScene.Child(prefab.gameObject, "YLQ");
            window.DragPrefab = prefab.gameObject;
            go.SetActive(true);
            // When the list is enabled it asks for dblb with 100.
            Assert.True(UnityHost.RunUntil(() => Got(InterMsgID.ICON_TALK, "dblb", "", "100") == 1));

            // A reply with 100 lists desc#jfdh_id_state entries split by semicolons; the first
            // entry, with state 1, shows an active claim button.
            Push(InterMsgID.UI_REPLY, 72, 100, "充值100元#jfdh_1_1;充值500元#jfdh_2_0;?");
            Assert.True(UnityHost.RunUntil(() => window.AllDrags.Count == 2));
            DBTHObj first = window.AllDrags[0];
            Assert.Equal(("充值100元", "lingqu_a", false), (first.Desc.text, first.Button.spriteName, first.YLQ.activeSelf));

            // A reply with 1 updates only the entry whose jfdh id matches, and state 2 hides its
            // button and marks it claimed.
            Push(InterMsgID.UI_REPLY, 72, 1, "jfdh_1_2?");
            Assert.True(UnityHost.RunUntil(() => first.YLQ.activeSelf));
            Assert.False(first.Button.gameObject.activeSelf);
            Assert.False(window.AllDrags[1].YLQ.activeSelf);

            // An empty list clears the entries and shows the all-claimed tip.
            Push(InterMsgID.UI_REPLY, 72, 100, "?");
            Assert.True(UnityHost.RunUntil(() => receive.FCM.activeSelf));
            Assert.Equal("所有奖励均已领取！", receive.mChinaLimitTipsLab.text);
            Assert.Empty(window.AllDrags);
        }
    }
}

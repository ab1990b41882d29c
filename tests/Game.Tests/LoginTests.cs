/*
 * Drives the login flow through its UI components against a local game socket server and a
 * file-backed web backend, stepping the host loop until each expected state appears. The
 * constructor builds the message receiver and a LoginController whose unset public object fields
 * are filled by Wire, and resets the SDK user to a fixed uid and token. OpenLogin then runs the
 * SDK sign-in and waits for the panel's server lookup to end. Server replies are queued with Push
 * and client messages are read back with Got, while recorded web requests let form fields and MD5
 * signs be checked. Dispose closes any client connection before the server and the backend.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using InterMsg;
using Stubs;
using UnityEngine;
using Xunit;
using static Game.Tests.UIScene;

namespace Game.Tests
{
    /// <summary>Scene 1: login panel, server check, connecting, characters, SDK callbacks.</summary>
    public class LoginTests : HostTest
    {
        /// <summary>
        /// The server splits what it receives into frames with ByteArray.ReadFrame, which Got later
        /// reads by message id.
        /// </summary>
        readonly GameServer server = new GameServer(ByteArray.ReadFrame);
        /// <summary>
        /// Serves the files written with Write at the URL that WWW is pointed to, and records each
        /// request's path and form.
        /// </summary>
        readonly WebBackend web;
        readonly UIMsgReceive receive;
        readonly LoginController login;

        public LoginTests()
        {
            receive = Build();
            web = new WebBackend(dir);
            WWW.backend = web.Url;
            // MLogName is cleared so that no login name from an earlier test carries over, and the
            // SDK user supplies the account the panel shows.
            iosSDKTools.SDKBackLoginInfo.MLogName = null;
            quicksdk.QuickSDK.user = new quicksdk.UserInfo { uid = "u1", token = "t1" };
            receive.m_Recieve = new GameObject("AF_Recieve").AddComponent<Recieve>();
            receive._gameMsgReceive = Add<GameMsgReceive>(receive.gameObject, "Game");
            receive._gameMsgReceive.Buff = Child(receive._gameMsgReceive.gameObject, "Buff");
            receive.mMainPanel = Add<UIPanel>(receive.gameObject, "Main");
            receive.LeftPanel = Child(receive.mMainPanel.gameObject, "Left");
            receive.TopAnchor = Child(receive.gameObject, "Top").transform;
            // The login object is built inactive so that its fields, tips label and hidden tip
            // objects exist before activation runs its Awake and, after the Step, its Start.
            GameObject go = Child(receive.gameObject, "Login");
            go.SetActive(false);
            receive._LoginController = login = Wire(go.AddComponent<LoginController>());
            Add<UILabel>(login.tipsObj, "Label");
            login.mAuthenTips.SetActive(false);
            login.mServerFullTips.SetActive(false);
            go.SetActive(true);
            UnityHost.Step();
        }

        public override void Dispose()
        {
            // The client is destroyed while the server it talks to is still up; the server and the
            // web backend are closed only after that.
            if (Global.mInterClient != null) Global.mInterClient.DestroyTheEnd();
            server.Dispose();
            web.Dispose();
            base.Dispose();
        }

        [Fact]
        public void LoginPanelShowsTheAccountAndLooksTheLastServerUp()
        {
            // No server info page is written yet, so the lookup fails and the tip shows the
            // network error, while the account field already holds the SDK uid.
            NewLogin nl = OpenLogin();
            Assert.Equal("u1", nl.mID.text);
            Assert.Equal("读取服务器失败，请检查网络!", login.tipsText.text);

            // Reopening with a saved last server id looks that zone up with func getServerInfo and
            // zoneid 7, and the reply fills the global IP, port, login URL, game area and resource
            // URL and saves the zone as server_id.
            ServerInfo(server.Port.ToString());
            PlayerPrefs.SetString("lastserver_id", "7");
            receive.uiToui(new InterSource.Msgparam((int)Msgtype.eMsgType.OPEN_NEWLOGIN, null));
            Assert.True(UnityHost.RunUntil(() => Global.serverIP == "127.0.0.1"));
            WebBackend.Request lookup = web.Requests.Last();
            Assert.Equal(("getServerInfo", "7"), (lookup.Form["func"], lookup.Form["zoneid"]));
            Assert.Equal((server.Port, "http://203.0.113.10/server/login.php", "3", "http://203.0.113.10/res/"), (Global.serverPort, Global.server, DisplayMap.mGameArea, Global.serverRes));
            Assert.Equal(("当前所在  :  一区", "7"), (nl.CurServer.text, PlayerPrefs.GetString("server_id")));
        }

        [Fact]
        public void StartConnectsSignsInAndCreatesACharacter()
        {
            ServerInfo(server.Port.ToString());
            // login.php answers with the key that the client then sends in AUTHENTICATE.
            Write("server/login.php", "KEY-0001");
            Bundle("characterpanel", typeof(mCharacter));
            // A non-ASCII uid checks that the sign is the MD5 of the UTF-8 bytes of name, union
            // id, server number and Global.serverkey, joined in that order.
            quicksdk.QuickSDK.user.uid = "玩家u1";
            NewLogin nl = OpenLogin();
            Click(nl);
            ByteArray auth = Got(InterMsgID.AUTHENTICATE);
            // The AUTHENTICATE body is read as an int, the key string and two more ints.
            Assert.Equal(new object[] { 101, "KEY-0001", 1999, 0 }, new object[] { auth.readInt(), auth.readUTF(), auth.readInt(), auth.readInt() });
            Dictionary<string, string> form = web.Requests.Single(r => r.Path == "/server/login.php").Form;
            Assert.Equal(("玩家u1", "c1wan", "7", Md5("玩家u1c1wan7" + Global.serverkey)), (form["username"], form["unionid"], form["servernum"], form["sign"]));

            // A login result ends the network check; 101-105 fail, 106 is a full server.
            Push(InterMsgID.LOGIN_RESULT, 103);
            Assert.True(UnityHost.RunUntil(() => login.mAuthenTips.activeSelf));
            Assert.Equal("登录失败，请稍后再试！", login.tipsText.text);
            Assert.False(nl.ShowLoading || login.mCheckNet);
            Push(InterMsgID.LOGIN_RESULT, 106);
            Assert.True(UnityHost.RunUntil(() => login.mServerFullTips.activeSelf));

            // 100 lists the area's characters; with none the panel opens to create one.
            Push(InterMsgID.LOGIN_RESULT, 100);
            // On result 100 the client asks for the character list with 3, the area number from
            // the server info reply.
            Assert.Equal(3, Got(InterMsgID.LIST_CHARACTER).readInt());
            // A list with count 0 opens the character panel in Select mode, ready to create a
            // character.
            Push(InterMsgID.CHARACTER_LIST, 0);
            Assert.True(UnityHost.RunUntil(() => receive.mCharacterPanel != null));
            Assert.Equal(mCharacter.CharPanelType.Select, receive.mCharacterPanel.mType);

            login.SetCharacterName("新人");
            login.StartGame();
            Assert.Equal("新人", Got(InterMsgID.CREATE_CHARACTER).readUTF());
            // The list holds count 1 and then one character's fields including its name; the panel
            // then shows mode 0 with that single entry.
            Push(InterMsgID.CHARACTER_LIST, 1, 5, "新人", 1, 0);
            Assert.True(UnityHost.RunUntil(() => receive.mCharacterPanel != null && receive.mCharacterPanel.mType == 0 && receive.mCharacterPanel.mCharacters != null));
            Assert.Equal("新人", receive.mCharacterPanel.mCharacters.Single().mName);
        }

        [Fact]
        public void StartStopsAtARefusedServerOrABadAccountName()
        {
            // Port 0 with an error message is a refused server: its message shows in the FCM tip
            // and no connection is made.
            ServerInfo("0", "维护中");
            NewLogin nl = OpenLogin();
            Click(nl);
            Assert.True(UnityHost.RunUntil(() => receive.FCM.activeSelf));
            Assert.Equal("维护中", receive.mChinaLimitTipsLab.text);

            ServerInfo(server.Port.ToString());
            // An empty name and one with a slash are each rejected on the panel before any
            // connection, and the tip is closed before the next try.
            foreach (string name in new[] { "", "a/b" })
            {
                nl.mID.text = name;
                UnityHost.Step();
                Click(nl);
                Assert.True(UnityHost.RunUntil(() => nl.TipsPanel.activeSelf));
                Assert.Equal(name == "" ? "账号不能为空\n\n请重新输入!" : "账号不能包含非法字符\n\n请重新输入!", nl.TipsLabel.text);
                Assert.False(nl.ShowLoading);
                nl.CloseTipPanel();
            }
            // Neither the refused server nor the bad names reached the game server.
            Assert.Equal(0, server.Connections);

            // The login check cannot be reached (login.php is missing): a failure the player can retry.
            nl.mID.text = "u1";
            UnityHost.Step();
            Click(nl);
            Assert.True(UnityHost.RunUntil(() => login.mAuthenTips.activeSelf));
            Assert.Equal("登录失败，请稍后再试！", login.tipsText.text);
            Assert.False(nl.ShowLoading || login.mCheckNet);
        }

        [Fact]
        public void ServerAreasParseFromZippedBytesAndFromJson()
        {
            string json = "{\"nav\":[\"最近\",\"一区\"],\"list\":{\"sublist0\":[],\"sublist1\":[{\"zoneid\":\"7\",\"name\":\"一区\",\"port\":\"6999\"},{\"zoneid\":\"8\",\"errormsg\":\"维护\"}]}}";
            MemoryStream zipped = new MemoryStream();
            // The same JSON is compressed with zlib so that the byte overload of ParseServerArea
            // can be checked to inflate it into the same areas as the string overload.
            using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal)) z.Write(Encoding.UTF8.GetBytes(json));
            foreach (List<ServerArea> areas in new[] { LoginController.ParseServerArea(zipped.ToArray()), LoginController.ParseServerArea(json) })
            {
                Assert.Equal(new[] { "最近", "一区" }, areas.Select(a => a.navName));
                Assert.Empty(areas[0].servers);
                // Each server is flattened to id|name|port|errormsg|nav; both entries come from
                // sublist1 and show nav 1, and keys absent from the JSON give empty text.
                Assert.Equal(new[] { "7|一区|6999||1", "8|||维护|1" }, areas[1].servers.Select(d => string.Join("|", d.id, d.name, d.port, d.errormsg, d.nav)));
            }
            // Bytes that are not zlib data, and JSON without a list, both give null rather than an
            // empty list.
            Assert.Null(LoginController.ParseServerArea(Encoding.UTF8.GetBytes(json)));
            Assert.Null(LoginController.ParseServerArea("{\"nav\":[\"最近\"]}"));
        }

        /// <summary>
        /// The component given to the notice bundle; Init keeps the parameter the window is opened
        /// with so the test can read it.
        /// </summary>
        class Notice : MonoBehaviour
        {
            public object shown;
            void Init(object param) { shown = param; }
        }

        [Fact]
        public void BulletinsOpenTheNoticeWindowWithTheCurrentEntries()
        {
            // Types 11 and 12 fill the about-game and FAQ text, and types 21 and 22 are dated
            // bulletins, of which only the one whose period includes the present (ggid 5) is kept.
            Write("server/getjson.php/getNoticeList", "[{\"type\":\"11\",\"ggid\":\"1\",\"title\":\"关于[br]游戏\",\"ver\":\"2\"},{\"type\":\"12\",\"title\":\"问答\"},"
                + "{\"type\":\"21\",\"ggid\":\"5\",\"starttime\":\"2000-01-01\",\"endtime\":\"2999-01-01\",\"title\":\"活动\"},{\"type\":\"22\",\"ggid\":\"6\",\"starttime\":\"2000-01-01\",\"endtime\":\"2001-01-01\"}]");
            Hot("menu_others.json", "[{\"Name\":\"公告\",\"Path\":\"gonggaopanel\"}]");
            Bundle("gonggaopanel", typeof(Notice));
            login.ShowBullentin = true;
            login.GetBullentin(true);
            Assert.True(UnityHost.RunUntil(() => receive.fullShiledMgr.isOpen("公告")));
            var shown = (Dictionary<string, string>)receive.fullShiledMgr.transform.GetChild(0).GetComponent<Notice>().shown;
            // The about text has its [br] turned into a newline, and its ggid and ver come through
            // as 1 and 2.
            Assert.Equal("关于\n游戏|1|2|问答", string.Join("|", shown["AboutGameString"], shown["AboutGameggID"], shown["AboutGameVersion"], shown["FAQString"]));
            Assert.Equal(5, login.mBullentinDataList.Single().ggID);
            Assert.Equal("getNoticeList", web.Requests.Single().Form["func"]);
            // Closing the bulletin closes its window (type 1, SHOW_OUT_CLOSE).
            login.CloseBullentin();
            UnityHost.Step();
            Assert.False(receive.fullShiledMgr.isOpen("公告"));
        }

        [Fact]
        public void VersionCheckDeletesOldFoldersOnlyInsideTheAppFolderThenConnects()
        {
            // The keep folder lies outside the app folder and is named in update.php by a path
            // relative to APP_Path, so the update can be checked to leave it alone.
            string keep = Write("keep/b.txt", "b");
            Directory.CreateDirectory(Global.APP_Path + "/old");
            File.WriteAllText(Global.APP_Path + "/version.txt", "1.0.1");
            // update.php announces version 1.1.0 with two folders to delete: old, inside the app
            // folder, and keep, reached through the relative path.
            Write("update/update.php", "<info><resversion ver=\"1.1.0\"><folder>old</folder><folder>" + Path.GetRelativePath(Global.APP_Path, dir) + "/keep</folder></resversion></info>");
            Write("server/login.php", "KEY-0002");
            Global.server = "http://203.0.113.10/server/login.php";
            Global.serverIP = "127.0.0.1";
            Global.serverPort = server.Port;
            // GETVesion posts type res with the local version 1.0.1, writes the new version,
            // deletes the old folder, and then fetches the key and connects.
            login.StartCoroutine("GETVesion");
            ByteArray auth = Got(InterMsgID.AUTHENTICATE);
            auth.readInt();
            Assert.Equal("KEY-0002", auth.readUTF());
            Assert.Equal(("res", "1.0.1"), (web.Requests[0].Form["type"], web.Requests[0].Form["version"]));
            Assert.Equal("1.1.0", File.ReadAllText(Global.APP_Path + "/version.txt"));
            Assert.False(Directory.Exists(Global.APP_Path + "/old"));
            Assert.True(File.Exists(keep));
        }

        [Fact]
        public void EnteringTheGameShowsTheMapAndTheNonWifiTipSlidesInAndOut()
        {
            // A carrier data connection makes InGame show the non-WiFi tip.
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            login.InGame();
            Assert.True(login.GameCon.activeSelf && login.LittleMap.activeSelf && receive._ChatMessage.gameObject.activeSelf);
            Assert.Same(receive.mMainPanel.transform, receive._gameMsgReceive.Buff.transform.parent);
            Assert.True(UnityHost.RunUntil(() => login.NetStateTips.activeSelf, 700));
            // The tip's background is sized to its label's printed height plus 10.
            Assert.Equal(10 + (int)login.NetStateLabel.printedSize.y, login.NetStateBG.height);
            // The tip slides until its y equals minus the background height, later hides, and ends
            // back near y 0.
            Assert.True(UnityHost.RunUntil(() => Math.Abs(login.NetStateTips.transform.localPosition.y + login.NetStateBG.height) < 0.01f, 30));
            Assert.True(UnityHost.RunUntil(() => !login.NetStateTips.activeSelf, 600));
            Assert.True(Math.Abs(login.NetStateTips.transform.localPosition.y) < 1f);
        }

        [Fact]
        public void GuildChannelNamesTheAccountThatRolePhpAddsAndDeletes()
        {
            // The role record's account is the login name and the channel joined by an underscore,
            // here u1_qq.
            DisplayMap.mLoginName = "u1";
            login.mServerID = "7";
            guildChannelPanel channel = Add<guildChannelPanel>(receive.gameObject, "Channel");
            channel.mChannel = Add<UILabel>(channel.gameObject, "Label");
            channel.mChannel.text = "qq";
            channel.OnClickSure();
            Assert.False(channel.gameObject.activeSelf);

            // The IP list cannot be read: the record goes to the default address. Then read from the list.
            Write("role/role.php", "ok");
            // With no IP list written, AddCharacter still posts its record to role.php.
            login.AddCharacter();
            Assert.True(UnityHost.RunUntil(() => web.Requests.Any(r => r.Path == "/role/role.php")));
            Write("res/xml/gongyong/update/appstore/appstore.xml", "<info><ip>203.0.113.20</ip></info>");
            // GetIPAddr with 1 reads the list and makes the second post, which is the delete
            // following the add.
            login.StartCoroutine("GetIPAddr", 1);
            Assert.True(UnityHost.RunUntil(() => web.Requests.Count(r => r.Path == "/role/role.php") == 2));
            // Each sign is checked as the MD5 of the salt followed by that post's own time field.
            Assert.Equal(new[] { "add|u1_qq|7|1", "del|u1_qq|7|1" }, web.Requests.Where(r => r.Path == "/role/role.php").Select(r => string.Join("|",
                r.Form["a"], r.Form["account"], r.Form["zoneid"], r.Form["sign"] == Md5("SIGN_SALT_PLACEHOLDER" + r.Form["time"]) ? 1 : 0)));
        }

        [Fact]
        public void SdkCallbackLogsInAndAConnectLeftUnansweredTimesOut()
        {
            ServerInfo(server.Port.ToString());
            Write("iface/quicksdk/sdklogin.php", "success");
            Write("server/login.php", "KEY-0003");
            Bundle("loadingpanel");
            OpenLogin();
            GameObject sdk = new GameObject("SDKBackMsg");
            sdk.AddComponent<iosSDKTools.SDKToolsForIOS>();
            // Message 1 is a login: the uid and token go to sdklogin.php, and on success the uid
            // becomes the login name and the client connects.
            sdk.SendMessage("ReceiveiosBackInfo", "1&uid:abc&token:xyz");
            Assert.True(UnityHost.RunUntil(() => server.Connections == 1 && receive.loadingPanel != null));
            Dictionary<string, string> form = web.Requests.Single(r => r.Path == "/iface/quicksdk/sdklogin.php").Form;
            Assert.Equal(("abc", "xyz", "abc"), (form["uid"], form["token"], OwnSdk.Instance.GetLoginName()));

            // The server never answers the auth key with a login result: the check ends the connecting.
            Assert.True(login.mCheckNet);
            // No LOGIN_RESULT is ever pushed, so the check closes the client, drops the connection
            // and removes the loading panel.
            Assert.True(UnityHost.RunUntil(() => Global.mInterClient == null && server.Connections == 0 && receive.loadingPanel == null, 900));
            Assert.False(login.mCheckNet);
            Assert.Equal("abc", web.Requests.Single(r => r.Path == "/server/login.php").Form["username"]);

            // Messages 4 and 5 are the pay success and pay failure callbacks, and each is only
            // logged.
            sdk.SendMessage("ReceiveiosBackInfo", "4&order:9");
            sdk.SendMessage("ReceiveiosBackInfo", "5");
            Assert.True(Logged("支付成功，回调成功") && Logged("支付失败，回调成功"));
            // GetOrderInfos joins name, price, description, extend info and product id with
            // ampersands.
            Assert.Equal("元宝&6&d&e&p", new iosSDKTools.SDKBackPayInfo { goodsName = "元宝", goodsPrice = "6", goodsDesc = "d", extendInfo = "e", product_id = "p" }.GetOrderInfos());
        }

        // Gives each unset GameObject, Transform or Component field an object of its own, a child named after it.
        static T Wire<T>(T c) where T : Component
        {
            // Only public instance fields are looked at, and a field already set is kept, so
            // values assigned before Wire survive.
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null || !(f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))) continue;
                GameObject child = Child(c.gameObject, f.Name);
                // A GameObject field gets the child itself, a Transform field the child's
                // transform, and any other component type a new component of that exact type on
                // the child.
                f.SetValue(c, f.FieldType == typeof(GameObject) ? child : f.FieldType == typeof(Transform) ? child.transform : (object)child.AddComponent(f.FieldType));
            }
            return c;
        }

        static string Md5(string s)
        {
            // Lower-case hex of the MD5 of the UTF-8 bytes, the form in which the backend signs
            // are compared.
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLower();
        }

        void ServerInfo(string port, string errormsg = "")
        {
            // Writes the getServerInfo reply for zone 7 in area 3; the refused-server test passes
            // port 0 with an error message.
            Write("server/getjson.php/getServerInfo", "{\"zoneid\":\"7\",\"name\":\"一区\",\"area\":\"3\",\"server\":\"http://203.0.113.10/server/login.php\",\"ip\":\"127.0.0.1\",\"port\":\"" + port
                + "\",\"res\":\"http://203.0.113.10/res/\",\"errormsg\":\"" + errormsg + "\"}");
        }

        // The SDK sign-in opens the login panel (the bundle as the game loads it).
        NewLogin OpenLogin()
        {
            // The bundle prefab gets its start button, collider and wired fields before
            // Sdk_LoginClick, so the panel has them when it starts.
            GameObject prefab = Bundle("loginpanel", typeof(NewLogin));
            NewLogin nl = prefab.GetComponent<NewLogin>();
            // The start button sends its message to the panel object itself.
            nl.mStartFunction = Add<UIButtonMessage>(prefab, "Start");
            nl.mStartFunction.target = prefab;
            nl.StartCollider = nl.mStartFunction.gameObject.AddComponent<BoxCollider>();
            Wire(nl).LeftTopAnchor.localPosition = new Vector3(-640, 360, 0);
            nl.DownFont.gameObject.AddComponent<UILabel>();
            nl.RightDownFont.gameObject.AddComponent<UILabel>();
            login.Sdk_LoginClick();
            // The panel is up once its server lookup has ended, well or not.
            Assert.True(UnityHost.RunUntil(() => receive.loginPanel != null && (login.mServerData.id != null || login.mAuthenTips.activeSelf)));
            return receive.loginPanel.GetComponent<NewLogin>();
        }

        void Click(NewLogin nl)
        {
            Assert.True(UICamera.Click(nl.mStartFunction.gameObject));
        }

        // The body of the last message with this id that the server got, after its id.
        ByteArray Got(int id)
        {
            // Waits until at least one frame with this id has been received, then returns the
            // latest one.
            Assert.True(UnityHost.RunUntil(() => Frames.Sent(server, id).Count > 0));
            return Frames.Sent(server, id).Last();
        }

        void Push(int id, params object[] fields)
        {
            // Frames.Of builds a frame from the id and fields, and the server sends it to the
            // client.
            server.Push(Frames.Of(id, fields));
        }
    }
}

/*
 * Runs scene 0's update flow end to end against a stub web backend. The test builds a shipped
 * StreamingAssets.zip, publishes a server version and file list, loads scene 0 built from
 * RunScript and its widgets, and waits for scene 1. Per the asserts, the shipped files are
 * unzipped, the server's hot-update version is compared with version.txt, a tip is shown, and on
 * yes only files whose listed value changed are downloaded. Other tests check which requests
 * reached the backend, the retry path without network, and that a listed path outside the data
 * folder is refused.
 */
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene 0: the backend's version, the first-run unzip, the file update, then scene 1.</summary>
    public class HotUpdateTests : HostTest
    {
        /// <summary>
        /// Compared with the shipped list, a changes from 11 to 12, b and sound/bgm are new, and c
        /// keeps 33, so c is the only file not downloaded.
        /// </summary>
        const string Listed = "android/Login/a.txt|12\nandroid/Login/b.txt|22\nandroid/Login/c.txt|33\nandroid/sound/bgm.txt|44\n";
        readonly Stubs.WebBackend web;
        /// <summary>
        /// The local data folder that RunScript unzips into and updates; Data reads files relative
        /// to it.
        /// </summary>
        readonly string data = RunScript.LOCAL_VERSION_FILE_PATH_IO;
        RunScript run;
        UpdatingTips tips;
        bool scene1;

        public HotUpdateTests()
        {
            web = new Stubs.WebBackend(Path.Combine(dir, "web"));
            // Every WWW request goes to the stub backend, whose files sit under dir/web.
            WWW.backend = web.Url;
            SceneManager.builders[0] = Scene0;
            // Loading scene 1 only sets the flag the tests wait on.
            SceneManager.builders[1] = () => scene1 = true;
            AssetBundle.Register("afmenu", UnityHost.Prefab("AfMenu.prefab"));
            // The app as shipped: version 1.0.0, its lists and files in StreamingAssets.zip.
            Directory.CreateDirectory(Application.streamingAssetsPath);
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(Application.streamingAssetsPath, "StreamingAssets.zip"))))
            {
                string[] entries = { "version.txt", "1.0.0", "Assetstypefile.txt", ".txt\n", "specialAB.txt", "afmenu\n",
                    "android/", "", "android/Login/", "", "android/MD5File/", "", "android/ui/", "",
                    "android/Login/a.txt", "old a", "android/Login/c.txt", "same c",
                    "android/MD5File/txtMD5.md5", "android/Login/a.txt|11\nandroid/Login/c.txt|33\n",
                    // a bundle's bytes are its name, each byte raised as the build encrypts it
                    "android/ui/afmenu.assetbundle", new string("afmenu".Select(c => (char)(c + 1)).ToArray()) };
                // entries holds name and content pairs; names ending in a slash are folder entries
                // with empty content.
                for (int i = 0; i < entries.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(entries[i]));
                    byte[] bytes = Encoding.UTF8.GetBytes(entries[i + 1]);
                    zip.Write(bytes, 0, bytes.Length);
                }
            }
        }

        // What scene 0 holds: RunScript with its widgets and tip, BigVersionDowload with its mask.
        void Scene0()
        {
            GameObject root = new GameObject("update");
            // The root stays inactive while it is wired, so the components do not wake before
            // their fields are set; activating it at the end starts them with everything in place.
            root.SetActive(false);
            run = root.AddComponent<RunScript>();
            run.updateBg = UIScene.Add<UITexture>(root, "bg");
            run.text_updating = UIScene.Add<UILabel>(root, "text");
            run.loadingSlider = UIScene.Add<UISlider>(root, "slider");
            run.updatingtips = tips = UIScene.Add<UpdatingTips>(root, "tips");
            tips.textInfo = UIScene.Add<UILabel>(tips.gameObject, "info");
            tips.yesb = Button("clickyesb");
            tips.nob = Button("clicknob");
            root.AddComponent<BigVersionDowload>().bgPanel = UIScene.Child(root, "bgPanel");
            root.SetActive(true);
        }

        /// <summary>
        /// Makes a child of the tip whose click sends the message named function to the tip object.
        /// </summary>
        GameObject Button(string function)
        {
            GameObject b = UIScene.Child(tips.gameObject, function);
            b.AddComponent<BoxCollider>();
            UIButtonMessage m = b.AddComponent<UIButtonMessage>();
            m.target = tips.gameObject;
            m.functionName = function;
            return b;
        }

        /// <summary>
        /// Publishes a backend answer with this hot-update version, the update text, the file list,
        /// and new contents for every listed file.
        /// </summary>
        void Server(string version, string md5List)
        {
            Write("web/server/getjson.php/get_version_info", "{\"id\":\"1\",\"version\":\"1\",\"hot_update_version\":\"" + version
                + "\",\"hot_update_res_url\":\"http://203.0.113.10/data/gameData/\"}");
            Write("web/data/gameData/updateinfo.txt", "新增活动");
            Write("web/data/gameData/android/MD5File/txtMD5.md5", md5List);
            foreach (string f in new[] { "a", "b", "c" }) Write("web/data/gameData/android/Login/" + f + ".txt", "new " + f);
            Write("web/data/gameData/android/sound/bgm.txt", "new bgm");
        }

        void StartScene0()
        {
            SceneManager.LoadScene(0);
            UnityHost.Step();
        }

        void AcceptUpdate()
        {
            StartScene0();
            // The tip appears when the server version is newer; yes starts the download, and scene
            // 1 loads after it.
            Assert.True(UnityHost.RunUntil(() => tips.gameObject.activeSelf));
            Assert.True(UICamera.Click(tips.yesb));
            Assert.True(UnityHost.RunUntil(() => scene1));
        }

        string Data(string relative) { return File.ReadAllText(data + relative); }

        [Fact]
        public void NewerVersionUpdatesChangedFilesThenLoadsSceneOne()
        {
            Server("1.0.1", Listed);
            AcceptUpdate();

            Assert.Equal("新增活动", tips.textInfo.text);
            // copyend.txt is present once the shipped files have been unzipped.
            Assert.True(File.Exists(data + "copyend.txt"));
            Assert.Equal("new a", Data("android/Login/a.txt"));
            Assert.Equal("new b", Data("android/Login/b.txt"));
            Assert.Equal("new bgm", Data("android/sound/bgm.txt"));   // a folder the app did not have
            // c's listed value matched, so its shipped content is kept.
            Assert.Equal("same c", Data("android/Login/c.txt"));
            // After the update the server list replaces the local one, so the next run compares
            // against it.
            Assert.Equal(Listed, Data("android/MD5File/txtMD5.md5"));
            Assert.Equal("1.0.1", Data("version.txt"));
            // GetString reads a downloaded file by a short path under android with no extension.
            Assert.Equal("new b", GetHotUpdateAssets.GetString("Login/b"));
            // The menu atlas comes from the loaded bundle, at Start or at an init before it.
            UIAtlas menu = GetHotUpdateAssets.GetAssetBundle("afmenu", "AfMenu.prefab").AddComponent<UIAtlas>();
            PublicAtlaSet onStart = new GameObject("menu").AddComponent<PublicAtlaSet>();
            onStart.sprites.Add(new GameObject("m").AddComponent<UISprite>());
            onStart.sprites.Add(null);
            PublicAtlaSet early = new GameObject("early").AddComponent<PublicAtlaSet>();
            early.sprites.Add(new GameObject("e").AddComponent<UISprite>());
            // init assigns the atlas at once, before any Start has run.
            early.init();
            Assert.Same(menu, early.sprites[0].atlas);
            early.sprites[0].atlas = null;
            // This Step runs Start on both objects. onStart's sprite gets the atlas and its null
            // entry is skipped, while early, already initialised, does not assign again, so its
            // cleared atlas stays null.
            UnityHost.Step();
            Assert.Same(menu, onStart.sprites[0].atlas);
            Assert.Null(early.sprites[0].atlas);
            // The slider is full once the update has finished.
            Assert.Equal(1f, run.loadingSlider.value);
        }

        [Fact]
        public void WithoutNetworkTheTipRetriesSceneZero()
        {
            // With the stub stopped and the network marked unreachable, RunScript shows the tip
            // with only the yes button.
            web.Dispose();
            Application.internetReachability = NetworkReachability.NotReachable;
            StartScene0();
            Assert.True(UnityHost.RunUntil(() => tips.gameObject.activeSelf));
            Assert.False(tips.nob.activeSelf);

            RunScript first = run;
            // Yes reloads scene 0: after one frame the first RunScript is destroyed and a new one
            // is built.
            Assert.True(UICamera.Click(tips.yesb));
            UnityHost.Step();
            Assert.True(first == null && run != null);
        }

        [Fact]
        public void UpToDateGoesStraightToLoading()
        {
            Server("1.0.0", Listed);
            StartScene0();
            Assert.True(UnityHost.RunUntil(() => scene1));
            Assert.Equal("", tips.textInfo.text);
            // With equal versions, no file list and no file is fetched.
            Assert.DoesNotContain(web.Requests, r => r.Path.Contains("MD5File") || r.Path.Contains("Login"));

            // A channel build also asks the channel server; an answer that is no JSON still goes on.
            scene1 = false;
            // With channel set to 5, RunScript also queries the channel server at
            // /cs/platinfo.php.
            quicksdk.QuickSDK.channel = 5;
            Write("web/cs/platinfo.php", "busy");
            StartScene0();
            Assert.True(UnityHost.RunUntil(() => scene1));
            Assert.Contains(web.Requests, r => r.Path == "/cs/platinfo.php");
        }

        [Fact]
        public void FileListPathOutsideTheDataFolderIsRefused()
        {
            // The list names a file one level above the data folder, and the backend serves it, so
            // only the path check keeps it out.
            Server("1.0.1", "../evil.txt|66\n");
            Write("web/data/evil.txt", "evil");
            AcceptUpdate();

            Assert.True(Logged("更新文件路径不在资源目录内:../evil.txt"));
            // Nothing is written at the resolved path outside the data folder.
            Assert.False(File.Exists(data + "../evil.txt"));
        }

        public override void Dispose()
        {
            // The backend is stopped before the base cleanup runs.
            web.Dispose();
            base.Dispose();
        }
    }
}

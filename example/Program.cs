// The start: runs the client's update scene (0) and login scene (1) on the stand-ins. It does the
// engine's part (the scenes' objects, the prefabs the code loads, frames), the user's (clicks) and
// the game server's (it reads the client's frames and answers them), and prints what the screens
// show until the character list arrives. Every address it reaches is 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using InterMsg;
using Stubs;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static state shared by the run: the scene builders set tips, ui and login, and the per-frame
/// Serve and Show read them along with the bookkeeping fields below.
/// </summary>
static class Program
{
    static GameServer game;
    /// <summary>
    /// Count of received server messages already answered; Serve only looks at entries past this
    /// index.
    /// </summary>
    static int served;
    static UpdatingTips tips;
    static UIMsgReceive ui;
    static LoginController login;
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Last text printed for each label, so a label prints again only after its text changes.
    /// </summary>
    static readonly Dictionary<UILabel, string> labels = new Dictionary<UILabel, string>();
    static readonly Dictionary<GameObject, bool> shownTips = new Dictionary<GameObject, bool>();
    /// <summary>
    /// Window names seen on the previous frame; Show compares the current names with this list and
    /// then replaces it.
    /// </summary>
    static List<string> windows = new List<string>();

    static int Main()
    {
        // The engine's folders: a fresh temp folder per run, so the run starts as a first start.
        string home = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Path.Combine(home, "persistent");
        Application.streamingAssetsPath = Path.Combine(home, "StreamingAssets");
        // Only errors and exceptions from the engine log reach the console; other log types are
        // dropped.
        Application.logMessageReceived += (text, stack, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception) Console.WriteLine("[error] " + text);
        };
        try
        {
            Play(Path.Combine(AppContext.BaseDirectory, "data"), home);
            return 0;
        }
        catch (TimeoutException e)
        {
            // A stall, from Until or from a click that does not land, ends with exit code 1; any
            // other exception is not caught here but still passes through the finally block.
            Console.Error.WriteLine("stalled: " + e.Message);
            return 1;
        }
        finally
        {
            // Shuts the client down if the run got far enough to create one, on success and on
            // failure alike.
            if (Global.mInterClient != null) Global.mInterClient.DestroyTheEnd();
            // Only IOException is swallowed, so a folder still in use does not change the exit
            // code.
            try { Directory.Delete(home, true); } catch (IOException) { }
        }
    }

    static void Play(string data, string home)
    {
        // The game server is created first because Site writes its port into the web files; the
        // nested using statements dispose the web backend before the game server.
        using (game = new GameServer(ByteArray.ReadFrame))
        using (WebBackend web = new WebBackend(Site(Path.Combine(data, "web"), Path.Combine(home, "web"))))
        {
            WWW.backend = web.Url;
            Pack(Path.Combine(data, "StreamingAssets"), Path.Combine(Application.streamingAssetsPath, RunScript.ZIP_FILE));
            Prefabs();
            // Prefabs and both scene builders are in place before the first LoadScene call.
            SceneManager.builders[0] = UpdateScene;
            SceneManager.builders[1] = LoginScene;
            SceneManager.LoadScene(0);

            // Each Until waits for the screen state the next click needs, so the clicks go in the
            // order a player would make them.
            Until("update prompt", () => tips != null && tips.gameObject.activeSelf);
            Click(tips.yesb);
            Until("login screen", () => login != null && !login.QQButton.activeSelf);
            // The signed-in user is set before the SDK button is clicked, so it is in place when
            // that click is handled.
            quicksdk.QuickSDK.user = new quicksdk.UserInfo { uid = "player1", userName = "player1", token = "sdk-token-1" };
            Console.WriteLine("[sdk] the user signs in as player1");
            Click(login.sdkBtn);
            // Waits until the login panel exists and a server id has been set on the login
            // controller.
            Until("server on the login panel", () => ui.loginPanel != null && login.mServerData.id != null);
            Click(ui.loginPanel.GetComponent<NewLogin>().mStartFunction.gameObject);
            Until("character list", () => ui.mCharacterPanel != null && ui.mCharacterPanel.mCharacters != null);
            Console.WriteLine("character list: " + string.Join(", ", ui.mCharacterPanel.mCharacters.Select(c => c.mName + " (id " + c.mID + ", level " + c.mLevel + ")")));
        }
    }

    // The web backend's files, with the game server's port (chosen at start) written in.
    static string Site(string from, string to)
    {
        // Walks every file under from, subfolders included; each is read as text and every
        // "{port}" becomes the server's port, so with port 5000 "{port}" turns into "5000".
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.WriteAllText(copy, File.ReadAllText(file).Replace("{port}", game.Port.ToString()));
        }
        return to;
    }

    // The app's StreamingAssets.zip, built from the shipped files: folders first, as the unzip wants.
    static void Pack(string from, string zipPath)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(zipPath));
        using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipPath)))
        {
            // Sorting by path puts a parent such as "a" before "a/b"; names ending in "/" mark
            // folder entries, and backslashes become forward slashes as zip paths expect.
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories).OrderBy(d => d))
                zip.PutNextEntry(new ZipEntry(Path.GetRelativePath(from, dir).Replace('\\', '/') + "/"));
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                zip.PutNextEntry(new ZipEntry(Path.GetRelativePath(from, file).Replace('\\', '/')));
                byte[] bytes = File.ReadAllBytes(file);
                zip.Write(bytes, 0, bytes.Length);
            }
        }
    }

    // The UI bundles the flow loads (their files ship in StreamingAssets/android/).
    static void Prefabs()
    {
        GameObject panel = UnityHost.Prefab("loginpanel");
        NewLogin nl = panel.AddComponent<NewLogin>();
        nl.mStartFunction = Button(panel, "Start", panel, null);
        // StartCollider reuses the collider that Button already added to the Start button.
        nl.StartCollider = nl.mStartFunction.GetComponent<BoxCollider>();
        // Fill creates a child for every other unset reference; the anchor then goes to the
        // top-left corner using integer division, so a 1280x720 screen gives (-640, 360, 0).
        Fill(nl).LeftTopAnchor.localPosition = new Vector3(-Screen.width / 2, Screen.height / 2, 0);
        // UILabel components go onto the objects Fill made for these two fields, since Fill only
        // adds each field's own type.
        nl.DownFont.gameObject.AddComponent<UILabel>();
        nl.RightDownFont.gameObject.AddComponent<UILabel>();
        AssetBundle.Register("loginpanel", panel);
        GameObject chars = UnityHost.Prefab("characterpanel");
        chars.AddComponent<mCharacter>();
        AssetBundle.Register("characterpanel", chars);
    }

    // Scene 0: the update screen (RunScript, its widgets, the prompt) and BigVersionDowload.
    static void UpdateScene()
    {
        Console.WriteLine("[scene] 0: update");
        GameObject root = Root("update");
        // Root left the object inactive, so its components are wired below before
        // root.SetActive(true) at the end activates them.
        RunScript run = root.AddComponent<RunScript>();
        run.updateBg = Add<UITexture>(root, "bg");
        run.text_updating = Add<UILabel>(root, "text");
        run.loadingSlider = Add<UISlider>(root, "slider");
        // The prompt is stored both on RunScript and in the static tips that Play waits on, and
        // Tip registers it so Show reports when it appears.
        run.updatingtips = tips = Tip(Child(root, "update prompt")).AddComponent<UpdatingTips>();
        tips.textInfo = Add<UILabel>(tips.gameObject, "info");
        // Clicking yes or no sends clickyesb or clicknob to the prompt object itself.
        tips.yesb = Button(tips.gameObject, "确定", tips.gameObject, "clickyesb").gameObject;
        tips.nob = Button(tips.gameObject, "取消", tips.gameObject, "clicknob").gameObject;
        root.AddComponent<BigVersionDowload>().bgPanel = Child(root, "bgPanel");
        root.SetActive(true);
    }

    // Scene 1: the UI root with UIMsgReceive, the login controller, AF_Recieve and the game receiver.
    static void LoginScene()
    {
        Console.WriteLine("[scene] 1: login");
        GameObject root = Root("UI Root");
        ui = root.AddComponent<UIMsgReceive>();
        ui.Windows = Child(root, "Windows");
        ui.fullShiledMgr = Add<FullShiledMgr>(root, "FullShield");
        ui.m_Recieve = Add<Recieve>(root, "AF_Recieve");
        ui._gameMsgReceive = Add<GameMsgReceive>(root, "GameMsgReceive");
        ui._Camera = Add<Camera>(root, "Camera");
        ui._UICamera = ui._Camera.gameObject.AddComponent<UICamera>();
        // FCM is registered as a tip and then hidden, so Show prints it only once something shows
        // it.
        ui.FCM = Tip(Child(root, "FCM"));
        ui.mChinaLimitTipsLab = Add<UILabel>(ui.FCM, "Text");
        ui.FCM.SetActive(false);
        ui.UIOpen = Add<AudioSource>(root, "UISound");
        ui.buttonsound = new AudioClip();
        ui.interfacesound = new AudioClip();
        ui.mTabClickSound = new AudioClip();
        ui.skillPageSound = new AudioClip();
        ui.ItemAtlas = Add<UIAtlas>(root, "ItemAtlas");
        GameObject go = Child(root, "Login");
        login = go.AddComponent<LoginController>();
        login.sdkBtn = Button(go, "SDK登录", go, "Sdk_LoginClick").gameObject;
        // Fill runs after sdkBtn is set, so that button is kept; it also creates tipsObj,
        // mAuthenTips and mServerFullTips, which the next three lines need.
        ui._LoginController = Fill(login);
        Add<UILabel>(login.tipsObj, "Label");
        Tip(login.mAuthenTips).SetActive(false);
        Tip(login.mServerFullTips).SetActive(false);
        root.SetActive(true);
    }

    /// <summary>
    /// Every root starts inactive and is remembered in roots, which Show scans for labels.
    /// </summary>
    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// Adds a named child with a UIButtonMessage and a BoxCollider; target and function say which
    /// object and method a click reaches.
    /// </summary>
    static UIButtonMessage Button(GameObject parent, string name, GameObject target, string function)
    {
        UIButtonMessage b = Add<UIButtonMessage>(parent, name);
        b.gameObject.AddComponent<BoxCollider>();
        b.target = target;
        b.functionName = function;
        return b;
    }

    /// <summary>
    /// Records the tip as hidden so its first appearance is printed, and returns the same object
    /// for chaining.
    /// </summary>
    static GameObject Tip(GameObject tip)
    {
        shownTips[tip] = false;
        return tip;
    }

    // The references the scene file would hold: each unset object or component field gets a child
    // of that name.
    static T Fill<T>(T c) where T : Component
    {
        // Only public instance fields declared on the static type T are seen, so fields that only
        // a subclass declares are left alone.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            bool isObject = f.FieldType == typeof(GameObject);
            // Fields already set, and fields that are neither a GameObject nor a Component type,
            // are skipped.
            if (f.GetValue(c) != null || !(isObject || typeof(Component).IsAssignableFrom(f.FieldType))) continue;
            GameObject go = Child(c.gameObject, f.Name);
            // For a component field, a component of that type already on the new child is reused,
            // otherwise one is added.
            f.SetValue(c, isObject ? go : go.GetComponent(f.FieldType) ?? go.AddComponent(f.FieldType));
        }
        return c;
    }

    static void Click(GameObject button)
    {
        Console.WriteLine("[click] " + button.name);
        // A click that does not land is treated as a stall and ends the run the same way.
        if (!UICamera.Click(button)) throw new TimeoutException(button.name + " could not be clicked");
    }

    // Runs frames until done: each frame the server part answers and the screens are printed.
    static void Until(string what, Func<bool> done)
    {
        // Each frame answers server messages first, then prints the screens, then tests done;
        // after 3000 frames without done the run stops.
        if (!UnityHost.RunUntil(() => { Serve(); Show(); return done(); }, 3000)) throw new TimeoutException("no " + what + " within 3000 frames");
    }

    // The game server's part: the login result 100 after AUTHENTICATE, one character after LIST_CHARACTER.
    static void Serve()
    {
        byte[][] got;
        // The list is read under its own lock and only entries past served are copied: with 3
        // received and served at 1, two are answered and served becomes 3.
        lock (game.Received) got = game.Received.Skip(served).ToArray();
        served += got.Length;
        foreach (byte[] body in got)
        {
            ByteArray msg = new ByteArray(body), reply = new ByteArray();
            int id = msg.readInt();
            if (id == InterMsgID.AUTHENTICATE)
            {
                // The int after the id is skipped before the key is read.
                msg.readInt();
                Console.WriteLine("[server] AUTHENTICATE received, key " + msg.readUTF() + "; answers LOGIN_RESULT 100");
                reply.writeInt(InterMsgID.LOGIN_RESULT);
                reply.writeInt(100);
            }
            else if (id == InterMsgID.LIST_CHARACTER)
            {
                Console.WriteLine("[server] LIST_CHARACTER received, area " + msg.readInt() + "; answers one character");
                reply.writeInt(InterMsgID.CHARACTER_LIST);
                // The values are written in the order the client reads a character list;
                // reordering them changes what it shows.
                reply.writeInt(1);
                reply.writeInt(5);
                reply.writeUTF("逍遥子");
                reply.writeInt(38);
                reply.writeInt(200);
            }
            else
            {
                Console.WriteLine("[server] message " + id + " received");
                // Other messages are only logged; continue skips the Push, so they get no reply.
                continue;
            }
            game.Push(reply.ToFrame());
        }
    }

    // What the screens show: windows as they open, tips as they show, labels as their text changes.
    static void Show()
    {
        // A copy of the keys is iterated because entries are updated inside the loop.
        foreach (GameObject tip in shownTips.Keys.ToArray())
        {
            // Destroyed tips and tips whose visibility has not changed are skipped, so only
            // changes are printed.
            if (tip == null || tip.activeInHierarchy == shownTips[tip]) continue;
            shownTips[tip] = tip.activeInHierarchy;
            Console.WriteLine("[tip] " + tip.name + (shownTips[tip] ? " shown" : " hidden"));
        }
        List<string> now = new List<string>();
        // "(Clone)" is stripped so an instance named "loginpanel(Clone)" is reported as
        // loginpanel.
        if (ui != null) foreach (Transform w in ui.Windows.transform) now.Add(w.name.Replace("(Clone)", ""));
        // Except compares as sets, so two windows of the same name count as one.
        foreach (string w in now.Except(windows)) Console.WriteLine("[window] " + w + " opened");
        foreach (string w in windows.Except(now)) Console.WriteLine("[window] " + w + " closed");
        windows = now;
        foreach (GameObject root in roots) if (root != null) Labels(root.transform);
    }

    static void Labels(Transform t)
    {
        // Inactive subtrees are not walked, so a hidden label prints nothing and keeps its last
        // printed text.
        if (!t.gameObject.activeInHierarchy) return;
        UILabel label = t.GetComponent<UILabel>();
        string last;
        // Empty text is never printed, and text equal to the last printed for this label is
        // skipped: "A" then "A" gives one line.
        if (label != null && label.text != "" && !(labels.TryGetValue(label, out last) && last == label.text))
        {
            labels[label] = label.text;
            // Line breaks become " / " so each label prints on one console line.
            Console.WriteLine("[label] " + label.text.Replace("\n", " / "));
        }
        foreach (Transform child in t) Labels(child);
    }
}

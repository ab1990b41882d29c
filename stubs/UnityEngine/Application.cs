// Stand-in for the Unity engine (UnityEngine): Debug, Application, PlayerPrefs, Resources and
// SceneManager. Not Unity's code: logs go to Application.logMessageReceived, prefs stay in memory,
// paths are settable (by default under the system temp folder), and each scene is built by a
// builder that the host registers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Application.Post(message, LogType.Log); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Application.Post(message, LogType.Warning); }
        public static void LogError(object message) { Application.Post(message, LogType.Error); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception e)
        {
            Application.Post(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, LogType.Exception);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { OSXEditor = 0, LinuxPlayer = 13 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug message; the host subscribes to see them.</summary>
        public static event LogCallback logMessageReceived;

        static readonly string home = Path.Combine(Path.GetTempPath(), "unity-host");

        public static string persistentDataPath { get; set; }
        public static string streamingAssetsPath { get; set; }
        public static NetworkReachability internetReachability { get; set; }
        public static RuntimePlatform platform { get; set; }
        public static string productName { get; set; }
        public static string version { get; set; }

        /// <summary>Set by Quit; the host ends the run when it sees it.</summary>
        public static bool quitRequested { get; private set; }

        /// <summary>The last url OpenURL was asked to open.</summary>
        public static string openedURL { get; private set; }

        public static void Quit() { quitRequested = true; }
        public static void OpenURL(string url) { openedURL = url; }
        public static void ExternalCall(string functionName, params object[] args) { }

        internal static void Post(object message, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null) cb(message == null ? "Null" : message.ToString(), "", type);
        }

        internal static void Reset()
        {
            persistentDataPath = Path.Combine(home, "persistent");
            streamingAssetsPath = Path.Combine(home, "StreamingAssets");
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            platform = RuntimePlatform.LinuxPlayer;
            productName = "game";
            version = "1.0";
            quitRequested = false;
            openedURL = null;
        }

        static Application() { Reset(); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }
    }

    public static class Resources
    {
        /// <summary>The assets under Resources/, by path without extension; the host fills it.</summary>
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o;
            return assets.TryGetValue(path, out o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>What each scene holds: the host registers a builder per build index.</summary>
        public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static int pending = -1;

        // As in Unity, the scene changes at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

        internal static void LoadPending()
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            foreach (GameObject go in UnityHost.objects.ToArray())
                if (go.transform.parent == null && go.inScene && !go.keepOnLoad) UnityHost.Kill(go, true);
            Action build;
            if (builders.TryGetValue(index, out build)) build();
        }

        internal static void Reset()
        {
            builders.Clear();
            pending = -1;
        }
    }
}

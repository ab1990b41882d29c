// Stand-in for the Unity engine (UnityEngine): WWW, WWWForm, AssetBundle, textures and audio
// clips. Not Unity's code. WWW reads file:// urls from disk and makes real HTTP requests for
// http:// urls; when the host sets WWW.backend, every http request goes there instead (path, query
// and form kept), so no run reaches another address. Unity's bundle format is not rebuilt: a
// bundle file's bytes are the bundle's name as text, and a bundle holds the objects that the host
// registered under that name. Art is blank: a texture only has the size from a PNG header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>When set (e.g. "http://127.0.0.1:8080"), every http request goes to it.</summary>
        public static string backend;
        internal static int open;
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(20) };

        volatile bool done;
        byte[] data;
        string err;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Interlocked.Increment(ref open);
            System.Threading.Tasks.Task.Run(() => Fetch(url, form));
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }

        public string text
        {
            get
            {
                if (!done || data == null) return "";
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }
        public AudioClip audioClip { get { return done && err == null ? new AudioClip { name = url } : null; } }

        public void Dispose() { }

        void Fetch(string address, WWWForm form)
        {
            try
            {
                // As in Unity, a local absolute path (streamingAssetsPath off Android) is a file url.
                if (Path.IsPathRooted(address)) address = "file://" + address;
                if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = address.Substring(7);
                    if (File.Exists(path)) data = File.ReadAllBytes(path);
                    else err = "Couldn't open file " + path;
                }
                else if (address.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    string target = backend;
                    if (target != null)
                    {
                        int slash = address.IndexOf('/', address.IndexOf("://", StringComparison.Ordinal) + 3);
                        target = target.TrimEnd('/') + (slash < 0 ? "/" : address.Substring(slash));
                    }
                    else target = address;
                    HttpResponseMessage r = form == null
                        ? client.GetAsync(target).Result
                        : client.PostAsync(target, new ByteArrayContent(form.data) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } }).Result;
                    data = r.Content.ReadAsByteArrayAsync().Result;
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                else err = "<url> malformed";
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException ?? e;
                err = inner.Message;
                data = null;
            }
            finally
            {
                done = true;
                Interlocked.Decrement(ref open);
            }
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        /// <summary>The form url-encoded, as it is posted.</summary>
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var kv in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class AssetBundle : Object
    {
        internal static readonly Dictionary<string, Object[]> registered = new Dictionary<string, Object[]>();
        Object[] assets;

        /// <summary>Host: the objects a bundle named name holds; game objects become prefabs.</summary>
        public static void Register(string name, params Object[] assets)
        {
            foreach (Object o in assets)
                if (o is GameObject) ((GameObject)o).isAsset = true;
            registered[name] = assets;
        }

        /// <summary>A bundle file's bytes are its name; null when no bundle has that name.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            string key = binary == null ? "" : Encoding.UTF8.GetString(binary).Trim();
            Object[] assets;
            if (!registered.TryGetValue(key, out assets))
            {
                Debug.LogError("Failed to read data for the AssetBundle.");
                return null;
            }
            return new AssetBundle { name = key, assets = assets };
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary), isDone = true };
        }

        public Object mainAsset { get { return assets.Length > 0 ? assets[0] : null; } }

        public T LoadAsset<T>(string name) where T : Object
        {
            foreach (Object o in assets)
                if (o is T && string.Equals(o.name, name, StringComparison.OrdinalIgnoreCase)) return (T)o;
            return null;
        }

        public Object[] LoadAllAssets() { return (Object[])assets.Clone(); }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            return new AssetBundleRequest { allAssets = LoadAllAssets(), isDone = true };
        }

        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object[] allAssets { get; internal set; }
    }

    public class AudioClip : Object { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public enum TextureWrapMode { Clamp = 1 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Takes the size from a PNG header; other data is refused.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }
}

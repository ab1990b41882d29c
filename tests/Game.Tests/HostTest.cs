using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts on a fresh engine, with its own folder and the log it wrote.</summary>
    public abstract class HostTest : IDisposable
    {
        protected readonly List<string> logs = new List<string>();
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        protected HostTest()
        {
            UnityHost.Reset();
            Clean();
            Directory.CreateDirectory(dir);
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (logs) logs.Add(type + ": " + condition);
        }

        protected bool Logged(string part)
        {
            lock (logs) return logs.Exists(l => l.Contains(part));
        }

        protected string Write(string relative, string text)
        {
            string path = Path.Combine(dir, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A PNG header of that size: all Texture2D.LoadImage reads.</summary>
        protected static byte[] Png(int width, int height)
        {
            byte[] b = new byte[24];
            b[0] = 0x89; b[1] = (byte)'P'; b[2] = (byte)'N'; b[3] = (byte)'G';
            b[18] = (byte)(width >> 8); b[19] = (byte)width; b[22] = (byte)(height >> 8); b[23] = (byte)height;
            return b;
        }

        /// <summary>Writes a file into the hot-update folder (RunScript's data path).</summary>
        protected string Hot(string relative, string text)
        {
            string path = RunScript.LOCAL_VERSION_FILE_PATH_IO + RunScript.platdform + relative;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A UI bundle as the game loads it: its file in the hot-update folder, its prefab.</summary>
        protected GameObject Bundle(string name, params Type[] components)
        {
            Hot(name + ".assetbundle", name);
            GameObject prefab = UnityHost.Prefab(name);
            foreach (Type t in components) prefab.AddComponent(t);
            AssetBundle.Register(name, prefab);
            return prefab;
        }

        // The engine's default folders (data, streaming assets) start empty in every test.
        static void Clean()
        {
            foreach (string d in new[] { Application.persistentDataPath, Application.streamingAssetsPath })
                if (Directory.Exists(d)) Directory.Delete(d, true);
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            UnityHost.Reset();
            Clean();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}

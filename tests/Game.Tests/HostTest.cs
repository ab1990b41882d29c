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

        public virtual void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            UnityHost.Reset();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}

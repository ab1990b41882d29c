/*
 * Tests three components driven by a simulated Unity host: an event system of typed listeners
 * keyed by id, a message dispatcher that queues messages until the next host update, and a loader
 * that downloads, decodes, saves and caches resources. Each test class uses the temporary
 * directory `dir` and the `Write` and `Logged` helpers from its base, and advances frames with
 * `UnityHost.Step`, `Run` or `RunUntil`. In the loader tests, each load's callback records its
 * result and its place in the callback order, so a test can check both what arrived and when.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Stubs;
using UnityEngine;
using Xunit;
using ZalvaNo;

namespace Game.Tests
{
    /// <summary>
    /// Counts its callbacks, so a test can tell whether a listener on a destroyed object still
    /// runs.
    /// </summary>
    public class Listener : MonoBehaviour
    {
        public int calls;
        public void OnEvent(object p) { calls++; }
    }

    public class EventSystemTests : HostTest
    {
        [Fact]
        public void ListenersOfEachArityRunAndAreRemoved()
        {
            // Ids 1, 2 and 3 each get a listener of a different arity, and `Trigger` passes 0, 1
            // or 2 arguments to match; the check expects 1 zero-arity call, "hi", and 2 + 5 = 7.
            var es = new EventSystem<int>();
            int zero = 0, sum = 0;
            string one = null;
            Action a0 = () => zero++;
            Action<string> a1 = s => one = s;
            Action<int, int> a2 = (x, y) => sum = x + y;
            es.AddListener(1, a0);
            es.AddListener(2, a1);
            es.AddListener(3, a2);
            es.Trigger(1);
            es.Trigger(2, "hi");
            es.Trigger(3, 2, 5);
            Assert.Equal((1, "hi", 7), (zero, one, sum));

            // After removal, the same triggers change nothing, so the tuple keeps its first
            // values.
            es.RemoveListener(1, a0);
            es.RemoveListener(2, a1);
            es.RemoveListener(3, a2);
            es.Trigger(1);
            es.Trigger(2, "again");
            es.Trigger(3, 1, 1);
            Assert.Equal((1, "hi", 7), (zero, one, sum));
        }

        [Fact]
        public void AnotherSignatureOnTheSameIdThrows()
        {
            var es = new EventSystem<string>();
            es.AddListener<int>("id", i => { });
            // Once id "id" holds an `Action<int>`, a listener of any other delegate type is
            // refused, including a parameterless one; `Assert.Throws<Exception>` needs exactly
            // `Exception`, not a subclass.
            Assert.Throws<Exception>(() => es.AddListener<string>("id", s => { }));
            Assert.Throws<Exception>(() => es.AddListener("id", () => { }));
        }

        [Fact]
        public void AThrowingListenerIsLoggedAndTheOthersRun()
        {
            var es = new EventSystem<int>();
            int ran = 0;
            // The throwing listener is registered first, yet the second still runs and adds 4;
            // with no logger set, the error reaches the log as "Error: boom".
            es.AddListener<int>(1, i => { throw new InvalidOperationException("boom"); });
            es.AddListener<int>(1, i => ran += i);
            es.Trigger(1, 4);
            Assert.Equal(4, ran);
            Assert.True(Logged("Error: boom"));

            var told = new List<string>();
            // The static `logger` takes over error reporting: `told` gets exactly one message
            // starting with the exception text. It is reset in `finally` because the field is
            // shared by every `EventSystem<int>`.
            EventSystem<int>.logger = told.Add;
            try
            {
                es.Trigger(1, 1);
            }
            finally
            {
                EventSystem<int>.logger = null;
            }
            Assert.Equal(5, ran);
            Assert.Single(told);
            Assert.StartsWith("boom", told[0]);
        }

        [Fact]
        public void AListenerOfADestroyedObjectIsSkippedAndPruned()
        {
            var es = new EventSystem<int>();
            Listener target = new GameObject("t").AddComponent<Listener>();
            es.AddListener<object>(1, target.OnEvent);
            es.Trigger<object>(1, null);
            Assert.Equal(1, target.calls);

            // The destroy takes effect only after a host step; the next `Trigger` then skips the
            // listener, leaving `calls` at 1, and prunes it.
            UnityEngine.Object.Destroy(target.gameObject);
            UnityHost.Step();
            es.Trigger<object>(1, null);
            Assert.Equal(1, target.calls);
            // Pruned: the id is free for another signature.
            es.AddListener(1, () => { });
        }
    }

    public class MsgDispatchTests : HostTest
    {
        /// <summary>
        /// Payloads delivered for message id 7, in arrival order.
        /// </summary>
        readonly List<object> got = new List<object>();

        public MsgDispatchTests()
        {
            // xUnit builds a new instance per test, so each test starts with this listener on id
            // 7.
            MsgDispatch.AddListener(7, got.Add);
        }

        [Fact]
        public void AMessageArrivesOnTheNextUpdateInOrder()
        {
            // `SendMsg` only queues; delivery waits for the next update and keeps send order.
            MsgDispatch.SendMsg(7, "a");
            MsgDispatch.SendMsg(7, "b");
            Assert.Empty(got);
            UnityHost.Step();
            Assert.Equal(new object[] { "a", "b" }, got);
        }

        [Fact]
        public void RightNowGoesAtOnceAndInsertGoesFirst()
        {
            MsgDispatch.SendMsg(7, "queued");
            // `InsertMsg` puts its message ahead of those already queued, and `SendMsg` with
            // `true` delivers at once without queueing, so the order after one step is "now",
            // "inserted", "queued".
            MsgDispatch.InsertMsg(7, "inserted");
            MsgDispatch.SendMsg(7, "now", true);
            Assert.Equal(new object[] { "now" }, got);
            UnityHost.Step();
            Assert.Equal(new object[] { "now", "inserted", "queued" }, got);
        }

        [Fact]
        public void ClearDropsQueuedMessagesAndListeners()
        {
            MsgDispatch.SendMsg(7, "dropped");
            // `Clear` drops the queued "dropped" and also the listener from the constructor, so
            // even an immediate send afterwards reaches nobody.
            MsgDispatch.Clear();
            UnityHost.Step();
            MsgDispatch.SendMsg(7, "unheard", true);
            Assert.Empty(got);
        }
    }

    public class LoaderTests : HostTest
    {
        readonly WebBackend server;
        readonly string save;
        readonly Dictionary<string, object> results = new Dictionary<string, object>();
        readonly List<string> order = new List<string>();

        public LoaderTests()
        {
            // Files under web are served over HTTP by `server`; save is the directory saved
            // downloads go to, and the first `Init` must succeed.
            Write("web/a.txt", "alpha");
            File.WriteAllBytes(Path.Combine(dir, "web/b.bin"), new byte[] { 2, 3, 4 });
            server = new WebBackend(Path.Combine(dir, "web"));
            save = Path.Combine(dir, "save");
            Assert.True(Loader.Instance.Init(save));
        }

        public override void Dispose()
        {
            server.Dispose();
            base.Dispose();
        }

        LoadInfo Info(string url, WWWEnum type, string key)
        {
            // The callback gets the result and `Param`; storing the result under `Param` and
            // appending `Param` to `order` lets a test check both the values and the callback
            // sequence.
            return new LoadInfo { Url = url, Type = type, Param = key, Callback = (r, p) => { results[(string)p] = r; order.Add((string)p); } };
        }

        void Wait(params string[] keys)
        {
            // Steps the host until every key has a result; the assertion fails if `RunUntil`
            // reports the condition unmet.
            Assert.True(UnityHost.RunUntil(() => keys.All(results.ContainsKey)));
        }

        [Fact]
        public void TextAndBytesLoadOverHttpAndFromFiles()
        {
            Loader.Instance.Load(Info(server.Url + "/a.txt", WWWEnum.TEXT, "text"));
            Loader.Instance.Load(Info(server.Url + "/b.bin", WWWEnum.BYTES, "bytes"));
            Loader.Instance.Load(Info("file://" + Path.Combine(dir, "web/a.txt"), WWWEnum.TEXT, "file"));
            Wait("text", "bytes", "file");
            Assert.Equal("alpha", results["text"]);
            Assert.Equal(new byte[] { 2, 3, 4 }, results["bytes"]);
            Assert.Equal("alpha", results["file"]);
            // `Init` on a loader that is already initialised returns false.
            Assert.False(Loader.Instance.Init(save));
        }

        [Fact]
        public void ASavedFileServesLaterLoadsOfTheSameUrl()
        {
            string url = server.Url + "/a.txt";
            // Before any saved download, the URL maps to an empty local path; with `IsSaveFile`,
            // it maps to save/a.txt afterwards.
            Assert.Equal("", Loader.Instance.GetLocalPathFromUrl(url));
            LoadInfo info = Info(url, WWWEnum.TEXT, "first");
            info.IsSaveFile = true;
            Loader.Instance.Load(info);
            Wait("first");
            Assert.Equal(Path.Combine(save, "a.txt"), Loader.Instance.GetLocalPathFromUrl(url));

            // The served file changes, but the second load still returns "alpha" from the saved
            // copy, and the server sees only one request.
            Write("web/a.txt", "changed");
            Loader.Instance.Load(Info(url, WWWEnum.TEXT, "second"));
            Wait("second");
            Assert.Equal("alpha", results["second"]);
            Assert.Single(server.Requests);
        }

        [Fact]
        public void ASecondRequestInFlightWaitsForTheSameResult()
        {
            Loader.Instance.Load(Info(server.Url + "/b.bin", WWWEnum.BYTES, "one"));
            // A second load of a URL already in flight returns null, starts no new request, and is
            // called back with the same object as the first.
            Assert.Null(Loader.Instance.Load(Info(server.Url + "/b.bin", WWWEnum.BYTES, "two")));
            Wait("one", "two");
            Assert.Same(results["one"], results["two"]);
            Assert.Single(server.Requests);
        }

        [Fact]
        public void ManagedResultsReturnAtOnceUntilCleared()
        {
            string a = server.Url + "/a.txt", b = server.Url + "/b.bin";
            LoadInfo kept = Info(a, WWWEnum.TEXT, "a");
            // Managed results are kept, so a later `Load` of the same URL returns the result
            // synchronously instead of null. Clearing by tag or all with `false` keeps
            // `DontDestroy` results and drops the rest; `ClearAllManaged(true)` drops them too.
            kept.ManageTag = "ui";
            kept.DontDestroy = true;
            LoadInfo plain = Info(b, WWWEnum.BYTES, "b");
            plain.ManageTag = "ui";
            Loader.Instance.Load(kept);
            Loader.Instance.Load(plain);
            Wait("a", "b");
            Assert.Equal("alpha", Loader.Instance.Load(Info(a, WWWEnum.TEXT, "x")));

            Loader.Instance.ClearManagedByTag("ui", false);
            Assert.Null(Loader.Instance.Load(Info(b, WWWEnum.BYTES, "b2")));
            Assert.Equal("alpha", Loader.Instance.Load(Info(a, WWWEnum.TEXT, "x")));
            Loader.Instance.ClearAllManaged(false);
            Assert.Equal("alpha", Loader.Instance.Load(Info(a, WWWEnum.TEXT, "x")));
            Loader.Instance.ClearAllManaged(true);
            Assert.Null(Loader.Instance.Load(Info(a, WWWEnum.TEXT, "a2")));
        }

        [Fact]
        public void DecodeUnshiftsBytesAndBuildsBundles()
        {
            // Decoding subtracts one from each byte, with wraparound: 1, 0, 11 become 0, 255, 10.
            // The bundle file holds "ui" shifted up by one, so once decoded it names the prefab
            // registered under "ui", which `MAIN_ASSET` returns.
            File.WriteAllBytes(Path.Combine(dir, "web/enc.bin"), new byte[] { 1, 0, 11 });
            File.WriteAllBytes(Path.Combine(dir, "web/ui.ab"), Encoding.UTF8.GetBytes("ui").Select(x => (byte)(x + 1)).ToArray());
            GameObject prefab = UnityHost.Prefab("panel");
            AssetBundle.Register("ui", prefab);
            LoadInfo bytes = Info(server.Url + "/enc.bin", WWWEnum.BYTES, "bytes");
            LoadInfo main = Info(server.Url + "/ui.ab", WWWEnum.MAIN_ASSET, "main");
            bytes.NeedDecode = main.NeedDecode = true;
            Loader.Instance.Load(bytes);
            Loader.Instance.Load(main);
            Wait("bytes", "main");
            Assert.Equal(new byte[] { 0, 255, 10 }, results["bytes"]);
            Assert.Same(prefab, results["main"]);
        }

        [Fact]
        public void DownloadNowSkipsTheQueue()
        {
            Loader.Instance.Load(Info(server.Url + "/a.txt", WWWEnum.TEXT, "queued"));
            LoadInfo now = Info(server.Url + "/b.bin", WWWEnum.BYTES, "now");
            now.DownloadNow = true;
            Loader.Instance.Load(now);
            // `ClearAllQueues` drops the queued a.txt load but not the `DownloadNow` one; ten more
            // steps confirm "queued" is never called back.
            Loader.Instance.ClearAllQueues();
            Wait("now");
            UnityHost.Run(10);
            Assert.False(results.ContainsKey("queued"));
        }

        [Fact]
        public void ClearQueueKeepsOnlyLoadsThatAskToBeCalledBack()
        {
            string a = server.Url + "/a.txt";
            Loader.Instance.Load(Info(a, WWWEnum.TEXT, "dropped"));
            UnityHost.Step();
            // a.txt is downloading: of its waiters only the one that asks is kept, with a Load made after the clear.
            LoadInfo waiter = Info(a, WWWEnum.TEXT, "waiter");
            Loader.Instance.Load(Info(a, WWWEnum.TEXT, "waiter dropped"));
            // The query strings make three distinct URLs, so none of them joins another's
            // download.
            foreach (LoadInfo still in new[] { waiter, Info(server.Url + "/b.bin?1", WWWEnum.BYTES, "r1"), Info(server.Url + "/b.bin?2", WWWEnum.BYTES, "r2"), Info(server.Url + "/b.bin?3", WWWEnum.BYTES, "r3") })
            {
                still.ClearStillCallback = true;
                Loader.Instance.Load(still);
            }
            Loader.Instance.Load(Info(server.Url + "/a.txt?x", WWWEnum.TEXT, "queued dropped"));
            // Only loads with `ClearStillCallback` survive, plus "after", which joins the a.txt
            // download still in flight. The waiters on a.txt therefore finish first, before the
            // queued r1 to r3 run in order; "dropped", "waiter dropped" and "queued dropped" are
            // never called back.
            Loader.Instance.ClearQueue(0);
            Loader.Instance.Load(Info(a, WWWEnum.TEXT, "after"));
            Wait("r3");
            UnityHost.Run(10);
            Assert.Equal(new[] { "waiter", "after", "r1", "r2", "r3" }, order);
            Assert.True((string)results["waiter"] == "alpha" && (string)results["after"] == "alpha");
        }

        [Fact]
        public void AFailedDownloadCallsBackWithNull()
        {
            // A 404 still calls back, with null, and logs the status.
            Loader.Instance.Load(Info(server.Url + "/missing.txt", WWWEnum.TEXT, "missing"));
            Wait("missing");
            Assert.Null(results["missing"]);
            Assert.True(Logged("404"));
            // `Load` returns null for a `LoadInfo` with `Category` -1.
            Assert.Null(Loader.Instance.Load(new LoadInfo { Url = "x", Category = -1 }));

            // On WebGL a local file that cannot be read fails the same way, and the queue goes on.
            Loader webGL = new GameObject("webgl").AddComponent<Loader>();
            webGL.Init(save, true);
            webGL.Load(Info(Path.Combine(dir, "web/none.txt"), WWWEnum.TEXT, "none"));
            webGL.Load(Info(Path.Combine(dir, "web/a.txt"), WWWEnum.TEXT, "local"));
            Wait("none", "local");
            Assert.True(results["none"] == null && (string)results["local"] == "alpha");
        }
    }
}

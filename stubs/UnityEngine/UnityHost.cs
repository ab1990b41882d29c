// Stand-in for the Unity engine's player loop: the host (a test or the example) drives frames
// through UnityHost. Not Unity's code. Each frame: Start, Update, coroutines, invokes, LateUpdate,
// end-of-frame coroutines, then destroys and a scene load; time advances by a fixed step.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Seconds of game time per frame.</summary>
        public const float FrameTime = 0.02f;

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // deltaTime is always FrameTime times timeScale, so it is 0.02 s per frame at scale 1.
            // In Unity it is the measured length of the last frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // The unscaled step is also a fixed 0.02 s, however much real time passed, where Unity
            // measures it.
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;

            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.started || !Live(mb)) continue;
                mb.started = true;
                object r = Call(mb, "Start");
                if (r is System.Collections.IEnumerator) mb.StartCoroutine((System.Collections.IEnumerator)r);
            }
            // Only Update and LateUpdate run once per frame here; Unity also calls FixedUpdate on
            // its physics steps, which this loop never does.
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                if (mb.started && Live(mb)) Call(mb, "Update");
            ResumeCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                if (mb.started && Live(mb)) Call(mb, "LateUpdate");
            ResumeCoroutines(true);
            DestroyDue();
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Runs frames until the condition holds; false if it never did within maxFrames.
        /// While a download is open the frames keep pace with real time.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step();
                if (WWW.open > 0 || busy > 0) Thread.Sleep(1);
            }
            return condition();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Counts outside work in flight (sockets, servers) that frames should wait for.</summary>
        public static int busy;

        /// <summary>Forgets every object and the engine's state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Kill(go, false);
            objects.Clear();
            toDestroy.Clear();
            Time.Reset();
            PlayerPrefs.DeleteAll();
            AssetBundle.registered.Clear();
            Resources.assets.Clear();
            SceneManagement.SceneManager.Reset();
            Application.Reset();
            WWW.backend = null;
            Screen.Reset();
            Input.Reset();
            quicksdk.QuickSDK.Reset();
        }

        /// <summary>Builds a prefab: an object outside the scene, with no lifecycle until copied.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        // The enabled components of type T on active scene objects, in creation order.
        internal static List<T> Live<T>() where T : Behaviour
        {
            var list = new List<T>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.inScene || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    T b = c as T;
                    if (b != null && b.enabled && !b.destroyed) list.Add(b);
                }
            }
            return list;
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;
        }

        // Brings the scripts under go up to date with their object's state: Awake, OnEnable and
        // OnDisable as Unity calls them; a deactivated object's coroutines stop.
        internal static void Refresh(GameObject go)
        {
            if (go == null || go.destroyed) return;
            bool inHierarchy = go.inScene && go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (inHierarchy && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                bool on = inHierarchy && mb.enabled && !mb.destroyed;
                if (on && !mb.onEnableCalled)
                {
                    mb.onEnableCalled = true;
                    Call(mb, "OnEnable");
                }
                else if (!on && mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
                if (!inHierarchy) mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyDue()
        {
            foreach (var kv in toDestroy.ToArray())
            {
                if (kv.Value > Time.time) continue;
                toDestroy.Remove(kv);
                if (kv.Key.destroyed) continue;
                if (kv.Key is GameObject) Kill((GameObject)kv.Key, true);
                else if (kv.Key is Component && !(kv.Key is Transform)) KillComponent((Component)kv.Key, true);
                else kv.Key.destroyed = true;
            }
        }

        internal static void Kill(GameObject go, bool callbacks)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject, callbacks);
            foreach (Component c in go.components.ToArray()) KillComponent(c, callbacks);
            if (go.transform.mParent != null) go.transform.mParent.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void KillComponent(Component c, bool callbacks)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.onEnableCalled && callbacks) Call(mb, "OnDisable");
                mb.onEnableCalled = false;
                if (mb.awoken && callbacks) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                mb.invokes.Clear();
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    foreach (Coroutine co in mb.routines.ToArray())
                        if (co.IsReady(endOfFrame)) co.Resume();
                }
        }

        static void RunInvokes()
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed || !go.inScene) continue;
                    foreach (MonoBehaviour.Invocation inv in mb.invokes.ToArray())
                    {
                        if (inv.time > Time.time || !mb.invokes.Contains(inv)) continue;
                        if (inv.repeat > 0) inv.time += inv.repeat; else mb.invokes.Remove(inv);
                        Call(mb, inv.method);
                    }
                }
        }

        // Calls a method by name with no arguments, public or not; exceptions are logged as Unity
        // logs them, and the frame goes on.
        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return null;
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // Finds a method by name, public or not, preferring one with the given argument count.
        internal static MethodInfo FindMethod(Type type, string name, int args = 0)
        {
            string key = type.FullName + "::" + name + "/" + args;
            lock (methods)
            {
                MethodInfo found;
                if (methods.TryGetValue(key, out found)) return found;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name != name || n > 1 || m.IsGenericMethod) continue;
                        if (found == null || n == args) found = m;
                    }
                }
                methods[key] = found;
                return found;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// This returns the summed fixed steps, so it does not follow the wall clock, and the
        /// sleeps in RunUntil do not advance it. In Unity it is real seconds since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}

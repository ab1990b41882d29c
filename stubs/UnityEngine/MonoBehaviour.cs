// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with coroutines, Invoke and the
// yield instructions. Not Unity's code; UnityHost resumes coroutines and runs invokes each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;
        internal readonly List<Coroutine> routines = new List<Coroutine>();
        internal readonly List<Invocation> invokes = new List<Invocation>();

        internal class Invocation
        {
            public string method;
            public float time;
            public float repeat;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = UnityHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            return StartCoroutine((IEnumerator)m.Invoke(this, args), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (gameObject == null ? "" : gameObject.name) + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            routines.Add(c);
            c.Resume();
            return c;
        }

        /// <summary>
        /// Only stopping by method name is offered; Unity can also stop a coroutine by the
        /// IEnumerator or Coroutine it was started with.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in routines.ToArray())
                if (c.methodName == methodName) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in routines.ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new Invocation { method = methodName, time = Time.time + time, repeat = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Invocation { method = methodName, time = Time.time + time, repeat = repeatRate });
        }

        /// <summary>
        /// There is no parameterless CancelInvoke here; Unity's cancels every pending invoke of the
        /// script.
        /// </summary>
        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(i => i.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>
    /// Only isDone is given; Unity's AsyncOperation also has progress, priority,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    // A running coroutine: a stack of enumerators, the innermost on top, and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly string methodName;
        object waitingFor;
        float waitUntil;
        int yieldedFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (done) return false;
            object w = waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= yieldedFrame) return false;
            if (w is WaitForSeconds) return Time.time >= waitUntil;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        internal void Resume()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    stack.Push((IEnumerator)y);
                    continue;
                }
                waitingFor = y;
                yieldedFrame = Time.frameCount;
                if (y is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour and
// Transform, with the members the game's scripts call. Not Unity's code: a small engine that keeps
// objects in memory; UnityHost runs their frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = System.Threading.Interlocked.Increment(ref lastId);
        internal bool destroyed;
        string mName;

        public virtual string name { get { return mName; } set { mName = value; } }

        // A destroyed object equals null, as in Unity.
        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return id; }

        /// <summary>
        /// Gives the type's short name, e.g. "Hero (GameObject)", where Unity prints the full name,
        /// "Hero (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj != null) UnityHost.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            // Marks the root of whatever object is given; Unity keeps only root objects this way
            // and just logs a warning for a child.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Cloner.Clone(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool keepOnLoad;
        bool active = true;
        readonly Transform mTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.go = this;
            components.Add(mTransform);
            UnityHost.objects.Add(this);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// A new object's tag is null here; Unity starts it at "Untagged" and throws when it is set
        /// to a tag that is not defined.
        /// </summary>
        public string tag { get; set; }
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
        }

        internal bool inScene { get { return !destroyed && !mTransform.root.gameObject.isAsset; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            UnityHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            UnityHost.Refresh(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && !c.destroyed) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }

        /// <summary>
        /// Inactive children are searched too; Unity's GetComponentInChildren without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in mTransform)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        // Calls the named method, public or not, on every script of an active object.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c.destroyed) continue;
                    MethodInfo m = UnityHost.FindMethod(c.GetType(), methodName, value == null ? 0 : 1);
                    if (m == null) continue;
                    received = true;
                    object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
                    try
                    {
                        m.Invoke(c, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Finds an active object by name, or by a path from a root object ("a/b").
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in UnityHost.objects.ToArray())
            {
                if (!go.inScene || go.transform.parent != null || go.name != path[0]) continue;
                Transform t = path.Length == 1 ? go.transform : go.transform.Find(name.Trim('/').Substring(path[0].Length + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            if (path.Length == 1)
            {
                foreach (GameObject go in UnityHost.objects.ToArray())
                    if (go.inScene && go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (go != null) UnityHost.Refresh(go);
            }
        }

        public bool isActiveAndEnabled { get { return mEnabled && go != null && go.activeInHierarchy; } }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return mParent == null ? this : mParent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        // Rotation is kept but not applied to positions: the game's UI never turns a parent.
        public Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
            set { localPosition = mParent == null ? value : Vector3.Unscale(value - mParent.position, mParent.lossyScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = value; }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Vector3 scale = lossyScale;
            if (mParent != null) mParent.children.Remove(this);
            mParent = p;
            if (p != null) p.children.Add(this);
            // Only position and scale are kept; Unity also keeps the world rotation, while here
            // localRotation is left as it was, so the world rotation follows the new parent.
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Vector3.Unscale(scale, p.lossyScale);
            }
            UnityHost.Refresh(go);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        // Finds a descendant by a path of names ("a/b").
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part && !c.go.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            // Loops run over a copy of the child list taken at the start, so adding or reparenting
            // children inside a foreach does not change that loop; Unity's enumerator reads the
            // live list by index.
            return children.ToArray().GetEnumerator();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    // Copies an object with its children and components; references inside the copy point into it.
    static class Cloner
    {
        public static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(srcRoot, null, map);
            copy.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component && !(kv.Key is Transform))
                    CopyFields(kv.Key, kv.Value, map);
            UnityHost.Refresh(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.isAsset = true; // no lifecycle until the whole copy is built
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.tag = src.tag;
            dst.layer = src.layer;
            if (!src.activeSelf) dst.SetActive(false);
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                if (child.go.destroyed) continue;
                GameObject cc = CopyTree(child.go, dst.transform, map);
                cc.isAsset = false;
                cc.transform.mParent = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            if (parent == null) dst.isAsset = false;
            return dst;
        }

        // Public and [SerializeField] fields are copied, as Unity serializes them; the others keep
        // the values the new object's constructor gave them.
        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map));
                }
            }
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Array a = value as Array;
            if (a != null)
            {
                Array c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++) c.SetValue(Map(c.GetValue(i), map), i);
                return c;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList c = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) c.Add(Map(item, map));
                return c;
            }
            // Any other value, such as an instance of a plain class or a dictionary, is shared
            // with the original; Unity deep-copies [Serializable] class fields and leaves types it
            // cannot serialize, such as dictionaries, at their initial value in the copy.
            return value;
        }
    }
}

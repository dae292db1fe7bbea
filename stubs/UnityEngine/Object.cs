// Stand-in for UnityEngine's Object, GameObject, Component, Behaviour, MonoBehaviour and the
// serialization attributes (Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = Dead(a), bn = Dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";
        /// <summary>
        /// The ID is the object's default hash code, which the runtime does not promise to keep
        /// distinct between live objects, whereas Unity gives each object its own ID.
        /// </summary>
        public int GetInstanceID() => base.GetHashCode();

        // Assets (materials, sprites...) are cloned member-wise.
        internal virtual Object CloneAsset() { var c = (Object)MemberwiseClone(); c.name = name + "(Clone)"; return c; }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent);

        public static void Destroy(Object obj) { if (!Dead(obj)) EngineHost.MarkDestroy(obj); }
        /// <summary>
        /// The body is empty here, whereas in Unity this keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal bool template;            // root of a prefab template: not in the scene
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { EngineHost.AddRoot(this); }
        public GameObject(string name, params Type[] components) : this(name, false, components.Any(t => typeof(RectTransform).IsAssignableFrom(t)))
        {
            EngineHost.AddRoot(this);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool template, bool rect)
        {
            this.name = name; this.template = template;
            tr = (Transform)Component.Create(rect ? typeof(RectTransform) : typeof(Transform), this);
            comps.Add(tr);
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && (tr.parentRef == null || tr.parentRef.gameObject.activeInHierarchy);
        internal GameObject Root { get { var t = tr; while (t.parentRef != null) t = t.parentRef; return t.gameObject; } }
        internal bool sceneRoot;           // listed in EngineHost.Roots
        internal bool InScene => Root.sceneRoot;
        internal bool Live => !destroyed && activeInHierarchy && InScene;
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Lifecycle.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t))
            {
                if (t == typeof(RectTransform) && !(tr is RectTransform)) tr = tr.ConvertToRect();
                return tr;
            }
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            var c = Component.Create(t, this);
            comps.Add(c);
            if (c is MonoBehaviour mb) Lifecycle.Sync(mb, Live);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (!c.destroyed && c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var ch in tr.children.ToArray()) { var r = ch.gameObject.GetComponentInChildren<T>(includeInactive); if (r != null) return r; }
            return default(T);
        }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            var own = GetComponent(type);
            if (own != null) return own;
            foreach (var ch in tr.children.ToArray()) { var r = ch.gameObject.GetComponentInChildren(type, includeInactive); if (r != null) return r; }
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g) { if (!includeInactive && !g.activeInHierarchy) return; list.AddRange(g.GetComponents<T>()); foreach (var ch in g.tr.children.ToArray()) Walk(ch.gameObject); }
            Walk(this);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parentRef) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
    }

    public class Component : Object
    {
        [ThreadStatic] static GameObject pendingOwner;
        internal GameObject go;
        public Component() { go = pendingOwner; }
        internal static Component Create(Type t, GameObject owner)
        {
            var prev = pendingOwner; pendingOwner = owner;
            try { var c = (Component)Activator.CreateInstance(t, true); c.go = owner; return c; }
            finally { pendingOwner = prev; }
        }

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour mb && go != null) Lifecycle.Sync(mb, go.Live); }
        }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
    }

    // Runs Unity's messages on MonoBehaviours (found by reflection, any visibility, inherited too).
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string msg)
        {
            if (cache.TryGetValue((type, msg), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(msg, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return cache[(type, msg)] = m;
        }
        internal static bool Has(MonoBehaviour mb, string msg) => Find(mb.GetType(), msg) != null;

        internal static void Call(MonoBehaviour mb, string msg)
        {
            var m = Find(mb.GetType(), msg);
            if (m == null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { EngineHost.Report(e.InnerException ?? e); }
            catch (Exception e) { EngineHost.Report(e); }
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with whether its object is live.
        internal static void Sync(MonoBehaviour mb, bool goLive)
        {
            if (mb.destroyed) goLive = false;
            if (goLive && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); goLive = mb.go.Live && !mb.destroyed; }
            bool want = goLive && mb._enabled;
            if (want && !mb.onEnabled) { mb.onEnabled = true; EngineHost.Enabled.Add(mb); Call(mb, "OnEnable"); }
            else if (!want && mb.onEnabled) { mb.onEnabled = false; EngineHost.Enabled.RemoveRef(mb); Call(mb, "OnDisable"); }
        }

        // Re-evaluates a whole subtree after activation, parenting or instantiation.
        internal static void Refresh(GameObject g)
        {
            bool live = g.Live;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb) Sync(mb, live && g.Live);
            foreach (var ch in g.tr.children.ToArray()) Refresh(ch.gameObject);
        }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
        public RequireComponent(Type t, Type t2, Type t3) { m_Type0 = t; m_Type1 = t2; m_Type2 = t3; }
    }
}

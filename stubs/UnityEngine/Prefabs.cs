// Stand-in for Unity's asset side: AssetStore (prefab templates from Assets/Prefabs/<key>.json and
// placeholder assets), the prefab JSON loader with field binding, and Instantiate's cloning
// (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class AssetStore
    {
        static readonly Dictionary<(Type, string), object> cache = new Dictionary<(Type, string), object>();

        public static object Load(Type t, string key)
        {
            if (cache.TryGetValue((t, key), out var r)) return r;
            if (t == typeof(GameObject))
            {
                var f = Path.Combine(EngineHost.AssetsRoot, "Prefabs", key + ".json");
                r = File.Exists(f) ? PrefabLoader.Build(JObject.Parse(File.ReadAllText(f)), key) : new GameObject(key, true, false);
            }
            else if (t == typeof(TextAsset)) r = Resources.LoadText(key);
            else if (typeof(Component).IsAssignableFrom(t)) r = ((GameObject)Load(typeof(GameObject), key)).GetComponent(t);
            else if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract) { var o = (Object)Activator.CreateInstance(t, true); o.name = key; r = o; }
            return cache[(t, key)] = r;
        }
    }

    internal static class PrefabLoader
    {
        static Dictionary<string, Type> types;
        static Type Resolve(string name, string prefab)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                var all = typeof(EngineHost).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t)).ToList();
                foreach (var g in all.GroupBy(t => t.Name)) if (g.Count() == 1) types[g.Key] = g.First();
                foreach (var t in all) types[t.FullName] = t;
            }
            if (types.TryGetValue(name, out var r)) return r;
            throw new Exception($"Prefab {prefab}: unknown or ambiguous component type '{name}'");
        }

        internal static GameObject Build(JObject root, string key)
        {
            var go = BuildNode(Expand(new JArray(root)).First(), null, key);
            Bind(go);
            return go;
        }

        // Expands "repeat" nodes into siblings; "{i}" is replaced in names down to the next repeat.
        static List<JObject> Expand(JToken nodes)
        {
            var list = new List<JObject>();
            if (nodes == null) return list;
            foreach (JObject n in nodes)
            {
                if (n["repeat"] == null) { list.Add(n); continue; }
                int count = (int)n["repeat"];
                var step = Vec(n["step"], Vector3.zero); var pos = Vec(n["pos"], Vector3.zero);
                for (int i = 0; i < count; i++)
                {
                    var c = (JObject)n.DeepClone();
                    c.Remove("repeat"); c.Remove("step");
                    var p = pos + step * i;
                    c["pos"] = new JArray(p.x, p.y, p.z);
                    ReplaceIndex(c, i.ToString());
                    list.Add(c);
                }
            }
            return list;
        }
        static void ReplaceIndex(JObject n, string i)
        {
            if (n["name"] != null) n["name"] = ((string)n["name"]).Replace("{i}", i);
            if (n["children"] is JArray ch) foreach (JObject c in ch) if (c["repeat"] == null) ReplaceIndex(c, i);
        }

        static Vector3 Vec(JToken t, Vector3 def)
        {
            if (!(t is JArray a)) return def;
            return new Vector3(a.Count > 0 ? (float)a[0] : 0, a.Count > 1 ? (float)a[1] : 0, a.Count > 2 ? (float)a[2] : 0);
        }

        static GameObject BuildNode(JObject n, Transform parent, string prefab)
        {
            var comps = (n["components"] as JArray)?.Select(c => Resolve((string)c, prefab)).ToList() ?? new List<Type>();
            bool rect = n["size"] != null || (bool?)n["ui"] == true || parent is RectTransform
                || comps.Any(t => typeof(RectTransform).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t) || t.Namespace == "UnityEngine.UI");
            var go = new GameObject((string)n["name"], parent == null, rect);
            if (parent != null) { go.tr.parentRef = parent; parent.children.Add(go.tr); }
            foreach (var t in comps) go.AddComponent(t);
            go.selfActive = (bool?)n["active"] ?? true;
            if (n["tag"] != null) go.tag = (string)n["tag"];
            if (n["pos"] != null) go.tr.lp = Vec(n["pos"], Vector3.zero);
            if (n["rot"] != null) go.tr.localEulerAngles = Vec(n["rot"], Vector3.zero);
            if (n["scale"] != null) go.tr.ls = Vec(n["scale"], Vector3.one);
            if (n["size"] != null && go.tr is RectTransform rt) { var s = Vec(n["size"], Vector3.zero); rt.sizeDelta = new Vector2(s.x, s.y); }
            if (n["text"] != null)
            {
                var target = go.comps.FirstOrDefault(c => c.GetType().Name == "InputField") ?? go.comps.FirstOrDefault(c => Member(c.GetType(), "text", typeof(string)) != null);
                if (target != null) Set(target, "text", (string)n["text"]);
            }
            if (n["sprite"] != null) SetOn(go, "sprite", typeof(Sprite), AssetStore.Load(typeof(Sprite), (string)n["sprite"]));
            if (n["value"] != null) SetOn(go, "value", typeof(float), (float)n["value"]);
            if (n["color"] != null) SetOn(go, "color", typeof(Color), FromToken(n["color"], typeof(Color)));
            foreach (var c in Expand(n["children"])) BuildNode(c, go.tr, prefab);
            return go;
        }

        static MemberInfo Member(Type t, string name, Type type)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, F);
                if (p != null && p.CanWrite && (type == null || p.PropertyType == type)) return p;
                var f = t.GetField(name, F);
                if (f != null && (type == null || f.FieldType == type)) return f;
            }
            return null;
        }
        static void Set(object target, string name, object value)
        {
            var m = Member(target.GetType(), name, null);
            if (m is PropertyInfo p) p.SetValue(target, value); else ((FieldInfo)m).SetValue(target, value);
        }
        static void SetOn(GameObject go, string name, Type type, object value)
        {
            var target = go.comps.FirstOrDefault(c => Member(c.GetType(), name, type) != null);
            if (target != null) Set(target, name, value);
        }

        static object FromToken(JToken tok, Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) && tok.Type == JTokenType.String) return AssetStore.Load(t, (string)tok);
            if (tok is JArray a)
            {
                float F(int i) => a.Count > i ? (float)a[i] : 0;
                if (t == typeof(Vector2)) return new Vector2(F(0), F(1));
                if (t == typeof(Vector3)) return new Vector3(F(0), F(1), F(2));
                if (t == typeof(Vector4)) return new Vector4(F(0), F(1), F(2), F(3));
                if (t == typeof(Color)) return new Color(F(0), F(1), F(2), a.Count > 3 ? F(3) : 1);
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(t.GetElementType(), a.Count);
                    for (int i = 0; i < a.Count; i++) arr.SetValue(FromToken(a[i], t.GetElementType()), i);
                    return arr;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in a) list.Add(FromToken(x, t.GetGenericArguments()[0]));
                    return list;
                }
            }
            return tok.ToObject(t);
        }

        // Serialized fields declared by game classes (stops at the first stand-in base class).
        internal static IEnumerable<FieldInfo> GameFields(Type type)
        {
            for (var t = type; t != null && !Cloner.IsStub(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
        }

        // Null GameObject/Component fields bind to the first object so named: own object, then
        // descendants breadth-first (for a Component field, one that has that component).
        static void Bind(GameObject root)
        {
            var all = new List<GameObject>();
            void Walk(GameObject g) { all.Add(g); foreach (var c in g.tr.children) Walk(c.gameObject); }
            Walk(root);
            foreach (var g in all)
                foreach (var c in g.comps.ToArray())
                    foreach (var f in GameFields(c.GetType()))
                    {
                        var ft = f.FieldType;
                        // Filling a still-null GameObject or Component field by name has no Unity
                        // counterpart: a Unity prefab stores the target of each reference field
                        // and leaves an unset one null.
                        if (!(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) || !ReferenceEquals(f.GetValue(c), null)) continue;
                        var found = FindNamed(g, f.Name, ft);
                        if (found != null) f.SetValue(c, found);
                    }
        }
        static object FindNamed(GameObject start, string name, Type ft)
        {
            var q = new Queue<GameObject>(); q.Enqueue(start);
            while (q.Count > 0)
            {
                var g = q.Dequeue();
                if (g.name == name)
                {
                    if (ft == typeof(GameObject)) return g;
                    var c = g.GetComponent(ft);
                    if (c != null) return c;
                }
                foreach (var ch in g.tr.children) q.Enqueue(ch.gameObject);
            }
            return null;
        }
    }

    internal static class Cloner
    {
        class RefEq : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) => ReferenceEquals(a, b);
            public int GetHashCode(Object o) => RuntimeHelpers.GetHashCode(o);
        }

        internal static bool IsStub(Type t) => t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine."));

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // A lone asset is copied member-wise, so any array, list or other object it references
            // stays shared with the original, whereas Unity's Instantiate gives the copy its own
            // copy of its serialized data.
            if (srcGo == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>(new RefEq());
            var copy = CloneTree(srcGo, null, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var kv in map.ToList())
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
            copy.tr.Attach(parent != null ? parent : null);
            Lifecycle.Refresh(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name, false, s.tr is RectTransform) { tag = s.tag };
            g.selfActive = s.selfActive;
            g.tr.CopyFrom(s.tr);
            map[s] = g; map[s.tr] = g.tr;
            if (parent != null) { g.tr.parentRef = parent; parent.children.Add(g.tr); }
            foreach (var c in s.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var d = Component.Create(c.GetType(), g);
                if (c is Behaviour b) ((Behaviour)d)._enabled = b._enabled;
                g.comps.Add(d); map[c] = d;
            }
            foreach (var ch in s.tr.children) CloneTree(ch.gameObject, g.tr, map);
            return g;
        }

        // Game classes: serialized fields; stand-in classes: all their fields. Only copyable types.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = IsStub(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!stub && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    // A field of any other reference type, such as a [Serializable] class, is not
                    // copied and keeps what the new component's initializers gave it, whereas
                    // Unity's Instantiate copies such serialized data in depth.
                    if (!Copyable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool Copyable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && !t.IsPointer) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && Copyable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]));

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CopyValue(x, map));
                    return list;
                default: return v;
            }
        }
    }
}

// Stand-in for the Unity engine loop and its static services: EngineHost (the frame driver the
// player calls), Time, Screen, Input, Touch, Application, PlayerPrefs, Debug, Handheld,
// AndroidJavaObject (Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string AssetsRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");
        public static float FrameTime = 1 / 30f;
        public static bool QuitRequested;
        public static event Action OnFrame;
        public static List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Enabled = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly object logLock = new object();

        public static void Log(string line) { lock (logLock) Console.WriteLine(line); }
        public static void Report(Exception e) => Log("EXCEPTION: " + e);

        public static void Step(float realDt)
        {
            Time.unscaledDeltaTime = realDt;
            // Unity caps deltaTime at Time.maximumDeltaTime. Here a long realDt is passed through
            // unchanged.
            Time.deltaTime = realDt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += realDt;
            Time.frameCount++;
            foreach (var mb in Enabled.ToArray())
                if (mb.onEnabled && !mb.started) { mb.started = true; Lifecycle.Call(mb, "Start"); }
            foreach (var mb in Enabled.ToArray())
            {
                if (!mb.onEnabled) continue;
                if (!mb.started) { mb.started = true; Lifecycle.Call(mb, "Start"); if (!mb.onEnabled) continue; }
                Lifecycle.Call(mb, "Update");
            }
            if (OnFrame != null)
                foreach (Action a in OnFrame.GetInvocationList())
                    try { a(); } catch (Exception e) { Report(e); }
            foreach (var mb in Enabled.ToArray())
                if (mb.onEnabled && mb.started) Lifecycle.Call(mb, "LateUpdate");
            var dead = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (var o in dead) DestroyNow(o);
        }

        internal static void AddRoot(GameObject g) { if (g.template || g.sceneRoot) return; g.sceneRoot = true; Roots.Add(g); }
        internal static void RemoveRoot(GameObject g) { if (!g.sceneRoot) return; g.sceneRoot = false; Roots.RemoveRef(g); }
        internal static void MarkDestroy(Object o) { if (pendingDestroy.IndexOfRef(o) < 0) pendingDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            // Destroying a Transform does nothing here, with no message; Unity refuses it and logs
            // an error.
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                void Walk(GameObject x) { all.Add(x); foreach (var c in x.tr.children) Walk(c.gameObject); }
                Walk(g);
                var mbs = all.SelectMany(x => x.comps.OfType<MonoBehaviour>()).ToList();
                foreach (var mb in mbs) if (mb.onEnabled) { mb.onEnabled = false; Enabled.RemoveRef(mb); Lifecycle.Call(mb, "OnDisable"); }
                foreach (var mb in mbs) if (mb.awoken) Lifecycle.Call(mb, "OnDestroy");
                foreach (var x in all) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
                if (!ReferenceEquals(g.tr.parentRef, null)) g.tr.parentRef.children.RemoveRef(g.tr); else RemoveRoot(g);
            }
            else if (o is Transform) { }
            else if (o is Component c)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { Lifecycle.Sync(mb, false); if (mb.awoken) Lifecycle.Call(mb, "OnDestroy"); }
                c.go.comps.RemoveRef(c);
            }
            else o.destroyed = true;
        }

        internal static int IndexOfRef<T>(this List<T> list, T x) where T : class
        {
            for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], x)) return i;
            return -1;
        }
        internal static void RemoveRef<T>(this List<T> list, T x) where T : class { int i = list.IndexOfRef(x); if (i >= 0) list.RemoveAt(i); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed. Unity reports the real window or device resolution.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
    }

    public static class Input
    {
        static int _touchCount;
        static Touch _touch;
        public static int touchCount => _touchCount;
        public static Vector3 mousePosition { get; private set; }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= _touchCount) throw new ArgumentException("Index out of bounds.");
            return _touch;
        }
        /// <summary>
        /// Both button queries always give false. Unity reads the input manager and throws for an
        /// axis name that is not defined.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        // Player hooks.
        public static void SetTouch(TouchPhase phase, Vector2 pos) { _touchCount = 1; _touch = new Touch { phase = phase, position = pos }; mousePosition = pos; }
        public static void ClearTouch() { _touchCount = 0; }
    }

    public static class Application
    {
        static string _dataPath;
        // Settable by the player (save directory); created when set, or on first use of the default.
        public static string persistentDataPath
        {
            // Unity's persistentDataPath is read-only and depends on the platform. Here it can be
            // set, and it defaults to a "save" folder resolved against the current directory.
            get { if (_dataPath == null) persistentDataPath = "save"; return _dataPath; }
            set { _dataPath = Path.GetFullPath(value); Directory.CreateDirectory(_dataPath); }
        }
        /// <summary>
        /// Only logs the URL; no browser is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Log("OpenURL " + url);
        /// <summary>
        /// Unity closes the player. Here the quit is only logged and flagged for the host loop.
        /// </summary>
        public static void Quit() { EngineHost.Log("Application.Quit"); EngineHost.QuitRequested = true; }
    }

    // Kept in <persistentDataPath>/prefs.json, written on every Set.
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, float> floats = new Dictionary<string, float>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }
        static Store store;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");
        static Store S
        {
            get
            {
                var f = FilePath;
                if (store == null || loadedFrom != f)
                {
                    store = File.Exists(f) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(f)) ?? new Store() : new Store();
                    loadedFrom = f;
                }
                return store;
            }
        }
        static void Put<T>(Dictionary<string, T> d, string key, T v) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); d[key] = v; Save(); }
        public static void SetInt(string key, int value) => Put(S.ints, key, value);
        public static void SetFloat(string key, float value) => Put(S.floats, key, value);
        public static void SetString(string key, string value) => Put(S.strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(S, Formatting.Indented));
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Log("LOG: " + message);
        public static void LogWarning(object message) => EngineHost.Log("WARN: " + message);
        public static void LogError(object message) => EngineHost.Log("ERROR: " + message);
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs; the device does not vibrate.
        /// </summary>
        public static void Vibrate() => EngineHost.Log("Vibrate");
    }

    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        /// <summary>
        /// The class name and all arguments are ignored and no Java method is called; the call is
        /// only logged.
        /// </summary>
        public void Call(string methodName, params object[] args) => EngineHost.Log("AndroidJavaObject.Call " + methodName);
    }
}

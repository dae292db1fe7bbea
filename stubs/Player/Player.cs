// Stand-in for the Unity player: builds the start scene, steps frames and plays typed input from stdin
// (the Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TaltaNex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityPlayer
{
    public static class Player
    {
        static EventSystem Events { get { return EventSystem.current; } }

        public static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            // Unity only lets code read Application.persistentDataPath; here it is set from the
            // first argument, or "save" when no argument is given.
            Application.persistentDataPath = args.Length > 0 ? args[0] : "save";
            Guard(BuildScene);
            Run(1f, 0);
            var stdin = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false));
            string line;
            while (!EngineHost.QuitRequested && (line = stdin.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                EngineHost.Log("> " + line);
                if (line == "quit") break;
                Guard(() => Command(line));
            }
            Console.Out.Flush();
            Environment.Exit(0);
            return 0;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { EngineHost.Report(e); }
        }

        static void Frame() { Guard(() => EngineHost.Step(EngineHost.FrameTime)); }

        // Frames for that much game time; with time stopped, that much real time.
        static void Run(float seconds, int minFrames)
        {
            float t = 0;
            for (int n = 0; (t < seconds - 1e-4f || n < minFrames) && !EngineHost.QuitRequested; n++)
            {
                Frame();
                t += Time.deltaTime > 0 ? Time.deltaTime : EngineHost.FrameTime;
            }
        }

        static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        // The scene Unity would load; every object exists before the first wakes, and they wake in this order.
        static void BuildScene()
        {
            var start = Root("GameStart");
            start.AddComponent<AddrMgr>();
            start.AddComponent<GameStart>();
            var audio = Root("AudioMgr");
            var sources = new List<AudioSource> { audio.AddComponent<AudioSource>(), audio.AddComponent<AudioSource>(), audio.AddComponent<AudioSource>() };
            audio.AddComponent<AudioMgr>()._audio = sources;
            var scheduler = Root("Scheduler");
            scheduler.AddComponent<Scheduler>();
            var loom = Root("LoomMgr");
            loom.AddComponent<LoomMgr>();
            var cam = Root("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            var camMgr = cam.AddComponent<CameraMgr>();
            camMgr.roleCamera = Child(cam, "RoleCamera").AddComponent<Camera>();
            camMgr.uiCamera = Child(cam, "UICamera").AddComponent<Camera>();
            var light = Root("Directional Light");
            camMgr.sceneLight = light.AddComponent<Light>();
            foreach (var go in new[] { start, audio, scheduler, loom, cam, light }) go.SetActive(true);
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void Command(string line)
        {
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            var words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (cmd)
            {
                case "tap": Tap(rest); break;
                case "swipe": Swipe(Num(words[0]), Num(words[1])); break;
                case "drag": Drag(string.Join(" ", words.Take(words.Length - 2)), Num(words[words.Length - 2]), Num(words[words.Length - 1])); break;
                case "type": Type(rest); break;
                case "scroll": Scroll(string.Join(" ", words.Take(words.Length - 1)), Num(words[words.Length - 1])); break;
                case "wait": Run(Num(rest), 1); break;
                case "dump": Dump(rest); break;
                default: EngineHost.Log("UNKNOWN " + line); break;
            }
        }

        static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static string F(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }

        // "Root/child/name[k]": k counts the active children of that name; a root matches with or without "(Clone)".
        static GameObject Find(string path)
        {
            GameObject cur = null;
            foreach (var part in path.Split('/'))
            {
                var m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
                string name = m.Success ? m.Groups[1].Value : part;
                int k = m.Success ? int.Parse(m.Groups[2].Value) : 0;
                var candidates = cur == null
                    ? EngineHost.Roots.Where(g => g != null && g.activeSelf && (g.name == name || g.name == name + "(Clone)"))
                    : Children(cur).Where(g => g.activeSelf && g.name == name);
                cur = candidates.Skip(k).FirstOrDefault();
                if (cur == null) return null;
            }
            return cur;
        }

        static IEnumerable<GameObject> Children(GameObject go)
        {
            var t = go.transform;
            for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i).gameObject;
        }

        static GameObject FindOrReport(string path)
        {
            var go = path.Length > 0 ? Find(path) : null;
            if (go == null) EngineHost.Log("NOTFOUND " + path);
            return go;
        }

        // UI objects sit in screen pixels; world objects go through the main camera.
        static Vector2 ScreenPos(GameObject go)
        {
            var p = go.transform.position;
            // A RectTransform's world position is used as screen pixels, which in Unity holds only
            // for a Screen Space - Overlay canvas, not for camera or world space canvases.
            if (!(go.transform is RectTransform) && Camera.main != null) p = Camera.main.WorldToScreenPoint(p);
            return new Vector2(p.x, p.y);
        }

        static void Tap(string path)
        {
            var go = FindOrReport(path);
            if (go == null) return;
            var p = ScreenPos(go);
            Input.SetTouch(TouchPhase.Began, p);
            // The press goes straight to the object named by the path, while Unity's input module
            // raycasts the screen point, so here an object covered by another still gets the tap.
            var data = Events.PointerDown(go, p);
            Frame();
            Input.SetTouch(TouchPhase.Ended, p);
            Events.PointerUp(go, data, p);
            Frame();
            Input.ClearTouch();
            Frame();
        }

        static void Swipe(float dx, float dy)
        {
            var from = new Vector2(540, 960);
            var to = new Vector2(540 + dx, 960 + dy);
            // Only Input sees this swipe; no pointer or drag events go to the EventSystem, whereas
            // in Unity a real touch over UI would also reach it.
            Input.SetTouch(TouchPhase.Began, from);
            Frame();
            Input.SetTouch(TouchPhase.Moved, to);
            Frame();
            Input.SetTouch(TouchPhase.Ended, to);
            Frame();
            Input.ClearTouch();
            Run(0, 3);
        }

        static void Drag(string path, float x, float y)
        {
            var go = FindOrReport(path);
            if (go == null) return;
            var p = ScreenPos(go);
            var to = new Vector2(x, y);
            Input.SetTouch(TouchPhase.Began, p);
            var data = Events.PointerDown(go, p);
            Frame();
            Events.BeginDrag(data);
            Input.SetTouch(TouchPhase.Moved, to);
            Events.Drag(data, to);
            Frame();
            Input.SetTouch(TouchPhase.Ended, to);
            Events.PointerUp(go, data, to);
            Frame();
            Input.ClearTouch();
            Frame();
        }

        // The path is the shortest leading part of the line that names an input field; the rest is the text.
        static void Type(string rest)
        {
            for (int i = 0; i <= rest.Length; i++)
            {
                if (i < rest.Length && rest[i] != ' ') continue;
                var go = Find(rest.Substring(0, i));
                var field = go != null ? go.GetComponent<InputField>() : null;
                if (field == null) continue;
                Events.SetSelectedGameObject(go);
                Frame();
                // The whole text is assigned at once, replacing any earlier text, rather than
                // entered key by key as on a Unity device.
                field.text = i < rest.Length ? rest.Substring(i + 1) : "";
                Frame();
                return;
            }
            EngineHost.Log("NOTFOUND " + rest);
        }

        static void Scroll(string path, float dy)
        {
            var go = FindOrReport(path);
            if (go == null) return;
            var scroll = go.GetComponent<ScrollRect>();
            if (scroll == null) { EngineHost.Log("NOTFOUND " + path); return; }
            scroll.ScrollBy(dy);
            Frame();
        }

        static void Dump(string path)
        {
            if (path.Length == 0)
            {
                foreach (var root in EngineHost.Roots.ToList()) if (root != null && root.activeSelf) Dump(root, 0, IsMap(root));
                return;
            }
            var go = FindOrReport(path);
            if (go == null) return;
            var top = go.transform;
            while (top.parent != null) top = top.parent;
            Dump(go, 0, IsMap(top.gameObject));
        }

        static bool IsMap(GameObject root) { return root.name == "Map" || root.name == "Map(Clone)"; }

        static void Dump(GameObject go, int depth, bool underMap)
        {
            var sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
            var comps = go.GetComponents<Component>().Where(c => c != null && !(c is Transform)).ToList();
            foreach (var c in comps.Where(On))
            {
                if (c is Text t) sb.Append(" text=\"").Append(Escape(t.text)).Append('"');
                if (c is InputField f) sb.Append(" text=\"").Append(Escape(f.text)).Append('"');
            }
            foreach (var img in comps.OfType<Image>().Where(On))
                if (img.sprite != null) sb.Append(" sprite=").Append(img.sprite.name);
            foreach (var c in comps.Where(On))
            {
                if (c is Slider s) sb.Append(" value=").Append(F(s.value));
                if (c is Dropdown d) sb.Append(" value=").Append(d.value).Append(" options=[").Append(string.Join(",", d.options.Select(o => o.text))).Append(']');
            }
            foreach (var img in comps.OfType<Image>().Where(On))
                if (img.fillAmount != 1) sb.Append(" fill=").Append(F(img.fillAmount));
            foreach (var sel in comps.OfType<Selectable>())
                if (!sel.interactable) sb.Append(" interactable=false");
            bool world = !InUI(go.transform)
                && (underMap || go.GetComponent<Renderer>() != null || go.GetComponent<Collider>() != null || go.GetComponent<Animator>() != null);
            if (world && Camera.main != null)
            {
                var p = Camera.main.WorldToScreenPoint(go.transform.position);
                sb.Append(" screen=(").Append(Mathf.RoundToInt(p.x)).Append(',').Append(Mathf.RoundToInt(p.y)).Append(')');
            }
            var rot = go.transform.localEulerAngles;
            if (InUI(go.transform) && rot != Vector3.zero)
                sb.Append(" rot=(").Append(F(rot.x)).Append(',').Append(F(rot.y)).Append(',').Append(F(rot.z)).Append(')');
            foreach (var g in comps.OfType<Graphic>().Where(On))
            {
                var m = g.GetType().GetMethod("OnPopulateMesh", BindingFlags.Instance | BindingFlags.NonPublic);
                if (m.DeclaringType == typeof(Graphic)) continue;
                try
                {
                    var vh = g.PopulateMesh();
                    sb.Append(" mesh=").Append(vh.currentVertCount).Append('/').Append(vh.currentIndexCount / 3);
                }
                catch (Exception e) { EngineHost.Report(e); }
            }
            foreach (var a in comps.OfType<Animator>().Where(On))
                if (a.CurrentState != "") sb.Append(" anim=").Append(a.CurrentState);
            foreach (var a in comps.OfType<AudioSource>())
                if (a.isPlaying && a.clip != null) sb.Append(" audio=").Append(a.clip.name).Append(a.volume == 0 ? "(muted)" : "");
            if (comps.Count > 0)
                sb.Append(" [").Append(string.Join(",", comps.Select(c => c.GetType().Name + (On(c) ? "" : "(off)")))).Append(']');
            EngineHost.Log(sb.ToString());
            foreach (var child in Children(go).ToList())
                if (child.activeSelf) Dump(child, depth + 1, underMap);
        }

        // A RectTransform or anything under one belongs to a canvas, not to the world.
        static bool InUI(Transform t)
        {
            for (; t != null; t = t.parent) if (t is RectTransform) return true;
            return false;
        }

        static bool On(Component c) { return !(c is Behaviour b) || b.enabled; }

        static string Escape(string s) { return (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n"); }
    }
}

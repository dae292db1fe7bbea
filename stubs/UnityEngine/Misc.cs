// Stand-in for UnityEngine's assets and simple components: Animator, Renderer, MeshRenderer,
// Material, Shader, Sprite, Texture, Texture2D, RenderTexture, AudioClip, AudioSource, TextAsset, Canvas,
// RenderMode, Resources, Sprites.DataUtility (Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // The state last played (for the player's dump).
        public string CurrentState { get; private set; } = "";
        /// <summary>
        /// Only the state name is stored: no animation runs, and the layer and normalizedTime
        /// arguments are ignored, unlike Unity, which plays that state on that layer from that
        /// time.
        /// </summary>
        public void Play(string stateName) => CurrentState = stateName;
        public void Play(string stateName, int layer) => CurrentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => CurrentState = stateName;
    }

    public class Renderer : Component
    {
        static readonly Material defaultMaterial = new Material { name = "Default-Material" };
        Material _shared = defaultMaterial;
        [NonSerialized] bool ownsInstance;
        public Material sharedMaterial { get => _shared; set { _shared = value; ownsInstance = false; } }
        // The first read hands back this renderer's own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownsInstance && _shared != null) { _shared = new Material(_shared) { name = _shared.name + " (Instance)" }; ownsInstance = true; }
                return _shared;
            }
            set { _shared = value; ownsInstance = false; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        internal Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
        public Material(Shader shader) { name = shader != null ? shader.name : ""; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new Shader carrying that name, unlike Unity, where Shader.Find returns
        /// null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 256;
        public virtual int height { get; set; } = 256;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object
    {
        // Placeholder clips last one second.
        public float length { get; internal set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - startTime < clip.length);
        public void Play()
        {
            EngineHost.Log("Audio play " + (clip != null ? clip.name : ""));
            playing = true; startTime = Time.unscaledTime;
        }
        public void Pause() => playing = false;
        public void Stop() => playing = false;
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
        internal TextAsset() { text = ""; }
        public override string ToString() => text;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
    }

    public static class Resources
    {
        // TextAssets come from Assets/Resources/<path>.json or .txt; a GameObject from a prefab file.
        public static T Load<T>(string path) where T : Object
        {
            // Only TextAsset and GameObject loads are served, and any other T gives null here,
            // whereas Unity loads any asset type from a Resources folder.
            if (typeof(T) == typeof(TextAsset)) return (T)(Object)LoadText(path);
            if (typeof(T) == typeof(GameObject) && File.Exists(Path.Combine(EngineHost.AssetsRoot, "Prefabs", path + ".json")))
                return (T)AssetStore.Load(typeof(T), path);
            return null;
        }

        static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();
        internal static TextAsset LoadText(string path)
        {
            if (texts.TryGetValue(path, out var t)) return t;
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var f = Path.Combine(EngineHost.AssetsRoot, "Resources", path + ext);
                if (File.Exists(f)) { t = new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) }; break; }
            }
            return texts[path] = t;
        }
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        // Every sprite here covers its whole texture (no atlases), so its outer UV is the unit square.
        public static Vector4 GetOuterUV(Sprite sprite) => new Vector4(0, 0, 1, 1);
    }
}

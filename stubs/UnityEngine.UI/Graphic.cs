// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, Image, Text, VertexHelper and UIVertex:
// the Unity engine is not available here.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> _verts = new List<UIVertex>();
        readonly List<int> _indices = new List<int>();
        public int currentVertCount { get { return _verts.Count; } }
        public int currentIndexCount { get { return _indices.Count; } }
        public void Clear() { _verts.Clear(); _indices.Clear(); }
        public void AddVert(UIVertex v) { _verts.Add(v); }
        public void AddVert(Vector3 position, Color color, Vector2 uv0) { _verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 }); }
        public void AddTriangle(int idx0, int idx1, int idx2) { _indices.Add(idx0); _indices.Add(idx1); _indices.Add(idx2); }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [System.NonSerialized] Material _material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>
        /// Setting color here only stores it, while Unity's setter also marks the vertices dirty
        /// for a rebuild.
        /// </summary>
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual Material material
        {
            get { return _material ?? (_material = new Material(Shader.Find("UI/Default"))); }
            set { _material = value; }
        }

        // Default mesh: one quad over the rect.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        // What the canvas would do on rebuild; the player reads mesh counts through it.
        internal VertexHelper PopulateMesh()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            return vh;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }

        // Approximate layout width: CJK characters are a full em wide, others 0.55 em.
        public virtual float preferredWidth
        {
            get
            {
                float w = 0;
                foreach (char c in m_Text) w += (c >= 0x2E80 && c <= 0x9FFF) || (c >= 0xAC00 && c <= 0xD7AF) || (c >= 0xFF00 && c <= 0xFFEF) ? fontSize : fontSize * 0.55f;
                return w;
            }
        }
    }
}

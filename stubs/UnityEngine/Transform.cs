// Stand-in for UnityEngine's Transform and RectTransform (Unity engine is not available here).
// UI space is screen pixels: a RectTransform whose parent is not a RectTransform sits at the
// screen centre plus its anchoredPosition; below it, positions add up through the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Vector3? eulerHint;

        public Transform parent { get => parentRef; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.destroyed) p = null;
            if (ReferenceEquals(p, parentRef)) return;
            Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
            Attach(p);
            if (worldPositionStays)
            {
                rotation = wr;
                var ps = ReferenceEquals(parentRef, null) || IsTopRect ? Vector3.one : parentRef.lossyScale;
                ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
                position = wp;
            }
            Lifecycle.Refresh(gameObject);
        }
        // Moves this transform under p (or to the scene root) without any lifecycle call.
        internal void Attach(Transform p)
        {
            if (!ReferenceEquals(parentRef, null)) parentRef.children.RemoveRef(this); else EngineHost.RemoveRoot(gameObject);
            parentRef = p;
            if (!ReferenceEquals(p, null)) p.children.Add(this); else EngineHost.AddRoot(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public int GetSiblingIndex() => ReferenceEquals(parentRef, null) ? EngineHost.Roots.IndexOfRef(gameObject) : parentRef.children.IndexOfRef(this);
        public void SetSiblingIndex(int i)
        {
            // Returns at once when there is no parent, so root objects keep their order in this
            // stub, as do SetAsFirstSibling and SetAsLastSibling; in Unity, SetSiblingIndex also
            // reorders root objects in the scene.
            if (ReferenceEquals(parentRef, null)) return;
            parentRef.children.RemoveRef(this); parentRef.children.Insert(Mathf.Clamp(i, 0, parentRef.children.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        internal bool IsTopRect => this is RectTransform && !(parentRef is RectTransform);
        static Vector3 ScreenCentre => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        Vector3 ParentToWorld(Vector3 x) => IsTopRect ? x + ScreenCentre : ReferenceEquals(parentRef, null) ? x : parentRef.TransformPoint(x);
        Vector3 WorldToParent(Vector3 w) => IsTopRect ? w - ScreenCentre : ReferenceEquals(parentRef, null) ? w : parentRef.InverseTransformPoint(w);
        Quaternion ParentRotation => IsTopRect || ReferenceEquals(parentRef, null) ? Quaternion.identity : parentRef.rotation;

        public Vector3 TransformPoint(Vector3 v) => ParentToWorld(lr * Vector3.Scale(ls, v) + lp);
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var x = Quaternion.Inverse(lr) * (WorldToParent(w) - lp);
            return new Vector3(Div(x.x, ls.x), Div(x.y, ls.y), Div(x.z, ls.z));
        }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 position { get => ParentToWorld(lp); set => lp = WorldToParent(value); }
        public Quaternion localRotation { get => lr; set { lr = value; eulerHint = null; } }
        public Quaternion rotation { get => ParentRotation * lr; set => localRotation = Quaternion.Inverse(ParentRotation) * value; }
        public Vector3 localEulerAngles { get => eulerHint ?? lr.eulerAngles; set { lr = Quaternion.Euler(value); eulerHint = value; } }
        public Vector3 eulerAngles
        {
            get => ParentRotation == Quaternion.identity ? localEulerAngles : rotation.eulerAngles;
            set { if (ParentRotation == Quaternion.identity) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
        }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 lossyScale => IsTopRect || ReferenceEquals(parentRef, null) ? ls : Vector3.Scale(parentRef.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        internal virtual void CopyFrom(Transform s) { lp = s.lp; lr = s.lr; ls = s.ls; eulerHint = s.eulerHint; }

        // AddComponent<RectTransform> on a plain object: the RectTransform takes the Transform's place.
        internal RectTransform ConvertToRect()
        {
            var g = gameObject;
            var rt = (RectTransform)Create(typeof(RectTransform), g);
            rt.CopyFrom(this);
            rt.parentRef = parentRef;
            if (!ReferenceEquals(parentRef, null)) parentRef.children[parentRef.children.IndexOfRef(this)] = rt;
            foreach (var c in children) { c.parentRef = rt; rt.children.Add(c); }
            children.Clear();
            g.comps[g.comps.IndexOfRef(this)] = rt;
            destroyed = true;
            return rt;
        }
    }

    // localPosition.xy is the anchoredPosition (anchors are not resolved against the parent).
    public class RectTransform : Transform
    {
        Vector2 _sizeDelta = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        public Vector3 anchoredPosition3D { get => lp; set => lp = value; }

        Vector2 ParentSize => parentRef is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                float w = _sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, h = _sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(_sizeDelta, pivot);
            set { var d = value - offsetMin; _sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; _sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }

        internal override void CopyFrom(Transform s)
        {
            base.CopyFrom(s);
            if (s is RectTransform r) { _sizeDelta = r._sizeDelta; pivot = r.pivot; anchorMin = r.anchorMin; anchorMax = r.anchorMax; }
        }
    }
}

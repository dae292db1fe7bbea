// Stand-in for UnityEngine's Camera, Light, Physics, Ray, RaycastHit, Collider and BoxCollider
// (Unity engine is not available here). Perspective camera looking along its local +z, y up,
// screen origin bottom-left.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                Camera Search(GameObject g)
                {
                    if (!g.activeInHierarchy) return null;
                    if (g.tag == "MainCamera") { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                    foreach (var ch in g.tr.children) { var r = Search(ch.gameObject); if (r != null) return r; }
                    return null;
                }
                foreach (var root in EngineHost.Roots.ToArray()) { var r = Search(root); if (r != null) return r; }
                return null;
            }
        }

        float Focal => (Screen.height / 2f) / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = Focal;
            return new Vector3(Screen.width / 2f + l.x * f / l.z, Screen.height / 2f + l.y * f / l.z, l.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            float f = Focal;
            var dir = transform.rotation * new Vector3((s.x - Screen.width / 2f) / f, (s.y - Screen.height / 2f) / f, 1);
            return new Ray(transform.position, dir);
        }
    }

    public class Light : Behaviour
    {
        public float shadowStrength { get; set; } = 1;
    }

    public struct Ray
    {
        Vector3 _direction;
        public Vector3 origin { get; set; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + _direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // Slab test in the box's local space (an affine map keeps the ray parameter).
        internal bool Hit(Ray ray, out float t)
        {
            var tr = transform;
            var o = tr.InverseTransformPoint(ray.origin);
            var d = tr.InverseTransformPoint(ray.origin + ray.direction) - o;
            var min = center - size / 2; var max = center + size / 2;
            // A ray that starts inside the box hits here at distance 0. Unity's Raycast does not
            // detect a collider that contains the ray origin.
            float t0 = 0, t1 = float.PositiveInfinity; t = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-9) { if (oi < lo || oi > hi) return false; continue; }
                float a = (lo - oi) / di, b = (hi - oi) / di;
                if (a > b) { var x = a; a = b; b = x; }
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
                if (t0 > t1) return false;
            }
            t = t0;
            return true;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance; BoxCollider found = null;
            void Walk(GameObject g)
            {
                if (!g.activeInHierarchy) return;
                foreach (var c in g.comps)
                    if (c is BoxCollider b && b.enabled && !b.destroyed && b.Hit(ray, out var t) && t <= best) { best = t; found = b; }
                foreach (var ch in g.tr.children) Walk(ch.gameObject);
            }
            foreach (var root in EngineHost.Roots.ToArray()) Walk(root);
            if (found == null) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(best), distance = best, collider = found };
            return true;
        }
    }
}

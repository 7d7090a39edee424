// Stand-in for the Unity engine (not the engine): Physics2D.LinecastAll against box colliders, and RaycastHit2D.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Vector2 point;
        public float distance, fraction;
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 d = end - start;
            // Only enabled BoxCollider2D components are tested, using their axis-aligned bounds,
            // whereas Unity tests every 2D collider shape.
            foreach (BoxCollider2D c in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (!c.enabled) continue;
                Bounds b = c.bounds;
                float t0 = 0, t1 = 1;
                if (!Slab(start.x, d.x, b.min.x, b.max.x, ref t0, ref t1) || !Slab(start.y, d.y, b.min.y, b.max.y, ref t0, ref t1)) continue;
                hits.Add(new RaycastHit2D { collider = c, fraction = t0, distance = t0 * d.magnitude, point = start + d * t0 });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Slab(float s, float d, float lo, float hi, ref float t0, ref float t1)
        {
            if (d == 0) return s >= lo && s <= hi;
            float a = (lo - s) / d, b = (hi - s) / d;
            if (a > b) { float x = a; a = b; b = x; }
            t0 = Mathf.Max(t0, a);
            t1 = Mathf.Min(t1, b);
            return t0 <= t1;
        }
    }
}

// Stand-in for the Unity engine (not the engine): 2D and 3D colliders as axis-aligned boxes (rotation ignored).
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal abstract Vector2 LocalSize { get; }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, p = transform.position;
                Vector2 size = LocalSize;
                return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z),
                    new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return enabled && point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 LocalSize { get { return size; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        internal abstract Bounds LocalBox { get; }

        /// <summary>
        /// This box is computed even when the collider is disabled or its object inactive; Unity's
        /// Collider.bounds is empty in that case.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Bounds l = LocalBox;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(l.center, s),
                    new Vector3(l.size.x * Mathf.Abs(s.x), l.size.y * Mathf.Abs(s.y), l.size.z * Mathf.Abs(s.z)));
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }
}

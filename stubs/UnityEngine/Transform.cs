// Stand-in for the Unity engine (not the engine): Transform, a position/rotation/scale node in the object tree.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Translate, Rotate, LookAt, forward, up, right, localEulerAngles and
    /// TransformDirection are not present in this stub.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 scale = Vector3.one;
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPos + localRot * Vector3.Scale(scale, p);
            return parentT == null ? q : parentT.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(localRot) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPos);
            return new Vector3(Div(q.x, scale.x), Div(q.y, scale.y), Div(q.z, scale.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>
        /// This stub does not check whether the new parent is the transform itself or one of its
        /// descendants, which would make a loop in the tree, whereas Unity refuses such a parent.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, lossy = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (wasActive && p != null && !p.gameObject.activeInHierarchy) World.Deactivate(gameObject);
            Unlink();
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                scale = new Vector3(Div(lossy.x, ps.x), Div(lossy.y, ps.y), Div(lossy.z, ps.z));
            }
            if (!wasActive && gameObject.activeInHierarchy) World.Activate(gameObject);
        }

        internal void Unlink()
        {
            if (parentT != null) parentT.children.Remove(this);
            parentT = null;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetAsLastSibling()
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        // AddComponent<RectTransform>() swaps the plain Transform for a RectTransform in place.
        internal RectTransform BecomeRect()
        {
            RectTransform r = new RectTransform { localPos = localPos, localRot = localRot, scale = scale, parentT = parentT, children = children };
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = r;
            foreach (Transform c in children) c.parentT = r;
            GameObject g = gameObject;
            int i = g.comps.IndexOf(this);
            World.components.Remove(this);
            g.Attach(r);
            g.comps.RemoveAt(g.comps.Count - 1);
            g.comps[i] = r;
            g.transform = r;
            destroyed = true;
            return r;
        }

        internal override void CopyTo(Component copy, Cloner c)
        {
            Transform t = (Transform)copy;
            t.localPos = localPos; t.localRot = localRot; t.scale = scale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// Here the anchored position is simply the local position, whereas Unity measures it from
        /// the anchors, so the two values differ whenever the anchors and pivot do not line up.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPos; } set { localPos = new Vector3(value.x, value.y, localPos.z); } }
        public Vector3 anchoredPosition3D { get { return localPos; } set { localPos = value; } }

        internal override void CopyTo(Component copy, Cloner c)
        {
            base.CopyTo(copy, c);
            ((RectTransform)copy).sizeDelta = sizeDelta;
        }
    }
}

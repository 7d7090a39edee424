// Stand-in for the Unity engine (not the engine): GameObject, its active flags and component lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfFlag = true, prefab, keep, pending, dying;
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform)) { }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            pending = World.building;
            World.objects.Add(this);
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            transform = t;
            Attach(t);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            World.components.Add(c);
        }

        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get { return activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        internal bool IsLive { get { return !prefab && !destroyed && activeInHierarchy; } }
        internal bool Quiet { get { return prefab || pending || destroyed; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Matches the whole name only; Unity's GameObject.Find also treats a name containing '/'
        /// as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in World.objects) if (g.IsLive && g.name == name) return g;
            return null;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            bool was = activeInHierarchy;
            if (!value && was) World.Deactivate(this);
            activeSelfFlag = value;
            if (value && activeInHierarchy) World.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            if (type == typeof(RectTransform) && !(transform is RectTransform)) return transform.BecomeRect();
            Component c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(c);
            Attach(c);
            if (!Quiet && activeInHierarchy) World.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> l = new List<T>();
            foreach (Component c in comps) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            Collect(this, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> l)
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (Component c in g.comps) if (c is T t) l.Add(t);
            foreach (Transform ch in g.transform.children.ToArray()) Collect(ch.gameObject, inactive, l);
        }

        /// <summary>
        /// Parents are searched whether or not they are active; Unity's GetComponentInParent
        /// without includeInactive matches only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
    }
}

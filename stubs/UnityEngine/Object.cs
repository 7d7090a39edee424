// Stand-in for the Unity engine (not the engine): Object, with Unity's null rule, Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return id; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

        public static void Destroy(Object obj) { World.Destroy(obj, -1f); }
        public static void Destroy(Object obj, float t) { World.Destroy(obj, t); }
        public static void DestroyObject(Object obj) { World.Destroy(obj, -1f); }
        public static void DestroyObject(Object obj, float t) { World.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The child's root object is marked to survive scene loads, whereas Unity applies
            // DontDestroyOnLoad only to root objects and warns when it is given a child.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in World.components.ToArray())
                if (c is T t && c.gameObject.IsLive && !c.gameObject.dying) found.Add(t);
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
                foreach (GameObject g in World.objects.ToArray())
                    if (g.IsLive && !g.dying) found.Add((T)(Object)g);
            return found.ToArray();
        }
    }
}

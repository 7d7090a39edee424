// Stand-in for the Unity engine (not the engine): the object registry, activation messages and destruction.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        internal static bool building;

        internal static void Clear()
        {
            // Everything is marked destroyed with no OnDisable or OnDestroy messages, unlike
            // destroying objects in Unity, which sends both.
            foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
            objects.Clear();
            components.Clear();
            doomed.Clear();
            building = false;
        }

        // Awake (once) then OnEnable, for a behaviour on an object that is active in the hierarchy.
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m) || m.destroyed) return;
            if (!m.awoken) { m.awoken = true; Messages.Send(m, "Awake"); }
            if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Enable(m);
        }

        internal static void Enable(MonoBehaviour m)
        {
            if (m.enableSent || !m.awoken) { if (!m.awoken) Wake(m); return; }
            m.enableSent = true;
            Messages.Send(m, "OnEnable");
        }

        internal static void Disable(MonoBehaviour m)
        {
            if (!m.enableSent) return;
            m.enableSent = false;
            Messages.Send(m, "OnDisable");
        }

        static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> l = new List<GameObject> { root };
            for (int i = 0; i < l.Count; i++)
                foreach (Transform ch in l[i].transform.children) l.Add(ch.gameObject);
            return l;
        }

        internal static void Activate(GameObject root)
        {
            if (root.Quiet) return;
            foreach (GameObject g in Tree(root))
                if (g.activeInHierarchy && !g.Quiet)
                    foreach (Component c in g.comps.ToArray()) Wake(c);
        }

        // Called before the flag changes: OnDisable to enabled behaviours, and their coroutines stop.
        internal static void Deactivate(GameObject root)
        {
            if (root.Quiet) return;
            foreach (GameObject g in Tree(root))
                if (g.activeInHierarchy)
                    foreach (Component c in g.comps.ToArray())
                        if (c is MonoBehaviour m) { Coroutines.Stop(m, r => true); Disable(m); }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            GameObject g = obj as GameObject;
            if (g != null && delay <= 0) g.dying = true;
            doomed.Add((obj, delay <= 0 ? -1 : Time.timeD + delay));
        }

        // Runs at the end of a frame: destroys what is due.
        internal static void Reap()
        {
            for (int i = 0; i < doomed.Count; i++)
            {
                if (doomed[i].at > Time.timeD + 1e-5) continue;
                Object o = doomed[i].obj;
                doomed.RemoveAt(i--);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                List<GameObject> tree = Tree(g);
                bool quiet = g.Quiet;
                if (!quiet && g.activeInHierarchy) Deactivate(g);
                foreach (GameObject x in tree)
                {
                    foreach (Component c in x.comps.ToArray())
                    {
                        if (c is MonoBehaviour m && m.awoken && !quiet) Messages.Send(m, "OnDestroy");
                        Coroutines.Stop(c as MonoBehaviour, r => true);
                        c.destroyed = true;
                        components.Remove(c);
                    }
                    x.destroyed = true;
                    objects.Remove(x);
                }
                g.transform.Unlink();
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m && !c.gameObject.Quiet)
                {
                    Coroutines.Stop(m, r => true);
                    if (m.gameObject.activeInHierarchy) Disable(m);
                    if (m.awoken) Messages.Send(m, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
                components.Remove(c);
            }
            else obj.destroyed = true;
        }
    }
}

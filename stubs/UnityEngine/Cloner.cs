// Stand-in for the Unity engine (not the engine): Instantiate's deep copy, following Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal sealed class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        int depth;

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            Cloner c = new Cloner();
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object o = (Object)Activator.CreateInstance(original.GetType(), true);
                c.CopyFields(original, o, IsEngine(original.GetType()));
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject root = c.CopyTree(src);
            root.name = src.name + "(Clone)";
            Transform rt = root.transform, st = src.transform;
            if (parent == null) { rt.localPos = st.position; rt.localRot = st.rotation; rt.scale = st.lossyScale; }
            else { rt.parentT = parent; parent.children.Add(rt); }
            foreach (KeyValuePair<Object, Object> p in new List<KeyValuePair<Object, Object>>(c.map))
                if (p.Key is Component from && !(p.Key is Transform))
                {
                    if (IsEngine(from.GetType())) from.CopyTo((Component)p.Value, c);
                    else c.CopyFields(from, p.Value, false);
                }
            if (!root.Quiet && root.activeInHierarchy) World.Activate(root);
            return c.map[original];
        }

        GameObject CopyTree(GameObject g)
        {
            GameObject n = new GameObject(g.name, g.transform.GetType());
            n.activeSelfFlag = g.activeSelfFlag;
            map[g] = n;
            map[g.transform] = n.transform;
            g.transform.CopyTo(n.transform, this);
            foreach (Component c in g.comps)
            {
                if (c is Transform) continue;
                Component k = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)k).SetEnabledQuietly(b.enabled);
                n.Attach(k);
                map[c] = k;
            }
            foreach (Transform ch in g.transform.children)
            {
                Transform t = CopyTree(ch.gameObject).transform;
                t.parentT = n.transform;
                n.transform.children.Add(t);
            }
            return n;
        }

        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static bool Stop(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(StateMachineBehaviour);
        }

        // Unity's rule: public or [SerializeField], not static, readonly or [NonSerialized].
        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanSerialize(f.FieldType);
        }

        static bool CanSerialize(Type t)
        {
            // Any value type counts as serializable here; Unity serializes a custom struct only
            // when it is marked Serializable.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            // Nested arrays and lists pass these checks; Unity does not serialize an array or list
            // whose element type is itself an array or list.
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && CanSerialize(t.GetGenericArguments()[0]);
            return IsPlainSerializable(t);
        }

        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !IsEngine(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        internal void CopyFields(object from, object to, bool engine)
        {
            for (Type t = from.GetType(); !Stop(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (engine || Serialized(f))
                        f.SetValue(to, Copy(f.GetValue(from), engine));
        }

        internal object Copy(object v, bool engine)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            // Listeners added at run time are copied here and rebound to the clone's objects;
            // Unity does not serialize runtime listeners, so an instantiated copy starts without
            // them.
            if (v is UnityEventBase e) return e.CopyWith(Rebind);
            if (depth > 10) return null;
            depth++;
            try
            {
                if (v is Array a)
                {
                    Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), engine), i);
                    return n;
                }
                Type t = v.GetType();
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList n = (IList)Activator.CreateInstance(t);
                    foreach (object x in (IList)v) n.Add(Copy(x, engine));
                    return n;
                }
                if (!engine && IsPlainSerializable(t))
                {
                    object n = Activator.CreateInstance(t, true);
                    CopyFields(v, n, false);
                    return n;
                }
                return v;
            }
            finally { depth--; }
        }

        internal Delegate Rebind(Delegate d)
        {
            Delegate r = null;
            foreach (Delegate one in d.GetInvocationList())
                r = Delegate.Combine(r, one.Target is Object o && map.TryGetValue(o, out Object m)
                    ? Delegate.CreateDelegate(one.GetType(), m, one.Method) : one);
            return r;
        }

        // A new script gets what a scene's serialized data would give it: empty events, lists, arrays and strings.
        internal static void FillDefaults(object target)
        {
            if (IsEngine(target.GetType())) return;
            FillDefaults(target, 0);
        }

        static void FillDefaults(object target, int level)
        {
            for (Type t = target.GetType(); !Stop(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!Serialized(f) || f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (level < 10 && !ft.IsValueType && !ft.IsAbstract && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        object n = Activator.CreateInstance(ft, true);
                        if (IsPlainSerializable(ft)) FillDefaults(n, level + 1);
                        f.SetValue(target, n);
                    }
                }
        }
    }
}

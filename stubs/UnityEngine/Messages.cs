// Stand-in for the Unity engine (not the engine): finds and calls script messages (Awake, Update, OnMouseUp...) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The most derived declaration wins, so a `new` method in a subclass hides the base one.
        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(Flags))
                    if (mi.Name == name && mi.GetParameters().Length == 0) { m = mi; break; }
            return cache[(type, name)] = m;
        }

        internal static bool Has(object target, string name) { return Find(target.GetType(), name) != null; }

        // Calls the message; a message that returns IEnumerator is started as a coroutine (as Unity does).
        internal static object Send(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            object r = Call(target, m, null);
            if (r is IEnumerator e && target is MonoBehaviour mb && (name == "Start" || name.StartsWith("OnMouse")))
                Coroutines.Start(mb, e, null);
            return r;
        }

        internal static object Call(object target, MethodBase m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }
    }
}

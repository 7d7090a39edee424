// Stand-in for the Unity engine (not the engine): UnityAction and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        internal UnityEventBase CopyWith(Func<Delegate, Delegate> rebind)
        {
            UnityEventBase n = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            n.calls = calls.ConvertAll(d => rebind(d));
            return n;
        }

        protected void Add(Delegate d) { calls.Add(d); }
        /// <summary>
        /// List.Remove drops only the first matching delegate; Unity's RemoveListener removes every
        /// runtime listener with the same target and method.
        /// </summary>
        protected void Remove(Delegate d) { calls.Remove(d); }
        public void RemoveAllListeners() { calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (Delegate d in calls.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}

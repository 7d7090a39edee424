// Stand-in for the Unity engine (not the engine): Component and Behaviour (enabled flag).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        // Engine components copy their whole state when instantiated; Animator adds to it.
        internal virtual void CopyTo(Component copy, Cloner c) { c.CopyFields(this, copy, true); }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour m && gameObject.activeInHierarchy && !gameObject.Quiet)
                {
                    if (value) World.Enable(m); else World.Disable(m);
                }
            }
        }
        public bool isActiveAndEnabled { get { return on && gameObject.activeInHierarchy; } }
        internal void SetEnabledQuietly(bool value) { on = value; }
    }
}

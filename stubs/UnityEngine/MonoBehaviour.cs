// Stand-in for the Unity engine (not the engine): MonoBehaviour, its message flags and coroutine calls.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableSent, started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator e = Messages.Send(this, methodName) as IEnumerator;
            return e == null ? null : Coroutines.Start(this, e, methodName);
        }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, r => r == routine); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, r => r.Root == routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, r => r.method == methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, r => true); }
    }
}

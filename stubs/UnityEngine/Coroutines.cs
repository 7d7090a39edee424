// Stand-in for the Unity engine (not the engine): Coroutine and the scheduler that resumes coroutines each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator Root;
        internal object wait;
        internal int waitFrame, waitPhase;
        internal double deadline;
        internal bool done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static int phase;

        internal static void Clear() { running.Clear(); phase = 0; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                // Reported with Debug.Log; Unity reports a coroutine started on an inactive object
                // as an error.
                Debug.Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, method = method, Root = routine };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            if (owner is null) return;
            foreach (Coroutine co in running.ToArray())
                if (co.owner == (object)owner && which(co)) End(co);
        }

        static void End(Coroutine co) { co.done = true; running.Remove(co); }

        // Runs the routine until it yields something to wait for, or ends.
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); End(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) End(co);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                co.waitPhase = phase;
                if (y is WaitForSeconds w) co.deadline = Time.timeD + w.seconds;
                else if (y is WaitForSecondsRealtime r) co.deadline = Time.unscaledD + r.seconds;
                return;
            }
        }

        static bool Due(Coroutine co)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame) return false;
            if (co.waitFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.timeD + 1e-5 >= co.deadline;
            if (w is WaitForSecondsRealtime) return Time.unscaledD + 1e-5 >= co.deadline;
            if (w is Coroutine other) return other.done;
            return true;
        }

        // The pass after Update: null, elapsed waits and finished coroutines resume.
        internal static void Resume()
        {
            foreach (Coroutine co in running.ToArray())
                if (!co.done && Due(co)) Step(co);
        }

        internal static void EndOfFrame()
        {
            phase++;
            foreach (Coroutine co in running.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame && co.waitPhase < phase) Step(co);
        }
    }
}

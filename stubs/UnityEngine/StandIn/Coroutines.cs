// Stand-in for the Unity engine: the coroutine scheduler. StartCoroutine runs a routine to its first yield at once;
// the frame loop resumes it after the wait it yielded (null, WaitForSeconds, WaitForFixedUpdate, WaitForEndOfFrame,
// CustomYieldInstruction, AsyncOperation, Coroutine, or a nested IEnumerator run in place).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        internal enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        private sealed class Running
        {
            public Coroutine handle;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float until;
            public int yieldFrame;
        }

        private static readonly List<Running> running = new List<Running>();

        internal static int Count
        {
            get { return running.Count; }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (owner == null || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner != null ? owner.name : "") + "' is inactive!");
                return null;
            }
            Running r = new Running();
            r.handle = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            r.stack.Push(routine);
            running.Add(r);
            Step(r);
            return r.handle;
        }

        private static void Finish(Running r)
        {
            r.handle.finished = true;
            running.Remove(r);
        }

        private static void Step(Running r)
        {
            while (true)
            {
                if (r.handle.finished)
                    return;
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(r);
                    return;
                }
                if (r.handle.finished)
                    return;
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        Finish(r);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    r.stack.Push((IEnumerator)y);
                    continue;
                }
                r.wait = y;
                r.yieldFrame = Time.frameCount;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null)
                    r.until = Time.time + ws.seconds;
                return;
            }
        }

        private static bool Ready(Running r, Phase phase)
        {
            object w = r.wait;
            // Resumes at the next Fixed tick, which Player.Frame runs exactly once a frame; Unity
            // runs fixed steps by fixed time, so a frame may have none of them or several.
            if (w is WaitForFixedUpdate)
                return phase == Phase.Fixed;
            if (w is WaitForEndOfFrame)
                return phase == Phase.EndOfFrame;
            if (phase != Phase.Update || Time.frameCount <= r.yieldFrame)
                return false;
            if (w is WaitForSeconds)
                return Time.time >= r.until;
            if (w is CustomYieldInstruction)
                return !((CustomYieldInstruction)w).keepWaiting;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).isDone;
            if (w is Coroutine)
                return ((Coroutine)w).finished;
            return true;
        }

        internal static void Tick(Phase phase)
        {
            foreach (Running r in running.ToArray())
            {
                if (r.handle.finished)
                    continue;
                MonoBehaviour owner = r.handle.owner;
                if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
                {
                    Finish(r);
                    continue;
                }
                if (Ready(r, phase))
                    Step(r);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Running r in running.ToArray())
            {
                if (r.handle.owner == owner && (r.handle.routine == routine || r.stack.Contains(routine)))
                    Finish(r);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            foreach (Running r in running.ToArray())
            {
                // The owner argument is ignored here, so any behaviour can stop the coroutine,
                // while Unity's StopCoroutine stops only coroutines started by the behaviour it is
                // called on.
                if (r.handle == routine)
                    Finish(r);
            }
        }

        internal static void StopByName(MonoBehaviour owner, string methodName)
        {
            foreach (Running r in running.ToArray())
            {
                if (r.handle.owner == owner && r.handle.methodName == methodName)
                    Finish(r);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Running r in running.ToArray())
            {
                if (ReferenceEquals(r.handle.owner, owner))
                    Finish(r);
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }
    }
}

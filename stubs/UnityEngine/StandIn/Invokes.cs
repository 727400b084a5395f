// Stand-in for the Unity engine: MonoBehaviour.Invoke and InvokeRepeating, run by the frame loop after Update.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Invokes
    {
        private sealed class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
        }

        private static readonly List<Pending> pending = new List<Pending>();

        internal static void Schedule(MonoBehaviour owner, string method, float time, float repeat)
        {
            pending.Add(new Pending { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            pending.RemoveAll(p => ReferenceEquals(p.owner, owner) && (method == null || p.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return pending.Exists(p => ReferenceEquals(p.owner, owner) && (method == null || p.method == method));
        }

        internal static void Tick()
        {
            foreach (Pending p in pending.ToArray())
            {
                if (p.owner.destroyed)
                {
                    pending.Remove(p);
                    continue;
                }
                if (Time.time < p.at || !pending.Contains(p))
                    continue;
                if (p.repeat > 0f)
                    p.at += p.repeat;
                else
                    pending.Remove(p);
                if (p.owner.gameObject.activeInHierarchy)
                    Messages.Invoke(p.owner, p.method, null, false);
            }
        }

        internal static void Clear()
        {
            pending.Clear();
        }
    }
}

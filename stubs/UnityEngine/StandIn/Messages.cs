// Stand-in for the Unity engine: how the player finds and calls script messages (Awake, Update, SendMessage...):
// by name on the most derived type that declares one, private ones included, and only that one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Messages
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            MethodInfo[] found;
            if (cache.TryGetValue((type, name), out found))
                return found;
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                List<MethodInfo> list = new List<MethodInfo>();
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        list.Add(m);
                }
                if (list.Count > 0)
                {
                    found = list.ToArray();
                    break;
                }
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static bool Has(object target, string name)
        {
            return Find(target.GetType(), name).Length > 0;
        }

        private static MethodInfo Choose(MethodInfo[] methods, object arg, bool hasArg)
        {
            MethodInfo zero = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    zero = zero ?? m;
                }
                else if (hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                {
                    return m;
                }
            }
            if (zero != null)
                return zero;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (ps[0].HasDefaultValue || !hasArg))
                    return m;
            }
            return null;
        }

        // Calls a message; a thrown exception is logged, as the player does, and the frame goes on.
        internal static object Invoke(object target, string name, object arg, bool hasArg = true)
        {
            MethodInfo m = Choose(Find(target.GetType(), name), arg, hasArg);
            if (m == null)
                return null;
            return Call(target, m, arg);
        }

        internal static object Call(object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : DefaultOf(ps[0].ParameterType)) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static object DefaultOf(Type t)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        // An engine message with no argument: Awake, OnEnable, Start, Update...
        internal static void Call(object target, string name)
        {
            MethodInfo[] ms = Find(target.GetType(), name);
            if (ms.Length == 0)
                return;
            MethodInfo m = Choose(ms, null, false);
            if (m == null)
                return;
            object result = Call(target, m, null);
            MonoBehaviour mb = target as MonoBehaviour;
            if (result is IEnumerator && mb != null && name == "Start")
                Coroutines.Start(mb, (IEnumerator)result, name);
        }

        internal static bool SendToObject(GameObject go, string name, object value, bool requireActive)
        {
            // With requireActive false, inactive objects receive the message too, which Unity's
            // SendMessage never does, since it sends nothing to inactive objects.
            if (requireActive && !go.activeInHierarchy)
                return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour))
                    continue;
                MethodInfo m = Choose(Find(c.GetType(), name), value, value != null);
                if (m == null)
                    continue;
                received = true;
                object result = Call(c, m, value);
                if (result is IEnumerator && ((MonoBehaviour)c).isActiveAndEnabled)
                    Coroutines.Start((MonoBehaviour)c, (IEnumerator)result, name);
            }
            return received;
        }
    }
}

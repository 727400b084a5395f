// Stand-in for the Unity engine: finds a script class by name, as a scene or view file names it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class TypeFinder
    {
        private static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            Type found;
            if (cache.TryGetValue(name, out found))
                return found;
            try
            {
                Assembly.Load("Program");
            }
            catch (Exception)
            {
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = a.GetType(name, false);
                if (found != null)
                    break;
            }
            if (found == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.IsDynamic)
                        continue;
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t != null && (t.Name == name || t.FullName == name) && !t.IsNested)
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null)
                        break;
                }
            }
            cache[name] = found;
            return found;
        }
    }
}

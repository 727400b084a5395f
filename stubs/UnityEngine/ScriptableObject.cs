// Stand-in for the Unity engine: UnityEngine.ScriptableObject (settings assets; CreateInstance fills serializable fields as Unity does).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(so);
            World.AwakeAsset(so);
            return so;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            Type type = TypeFinder.Find(className);
            // An unknown class name gives null with nothing logged, while Unity also logs an
            // error.
            return type != null ? CreateInstance(type) : null;
        }
    }
}

// Stand-in for the Unity engine: which fields Unity serializes (public or [SerializeField], of a serializable type),
// how Unity fills them on a new asset, and how Instantiate copies them (deep, references inside the clone remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Serializer
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] found;
            if (fieldCache.TryGetValue(type, out found))
                return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (IsSerialized(f))
                        list.Add(f);
                }
            }
            found = list.ToArray();
            fieldCache[type] = found;
            return found;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsElementType(t.GetGenericArguments()[0]);
            return IsElementType(t);
        }

        private static bool IsElementType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object) || t.IsPointer)
                return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return false;
            if (t.IsValueType)
                return t.Namespace == "UnityEngine" || t.IsSerializable;
            return t.IsSerializable && !typeof(IDictionary).IsAssignableFrom(t);
        }

        internal static bool IsPlainClass(Type t)
        {
            return t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        internal static object New(Type t)
        {
            if (t.IsAbstract)
                return null;
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // Unity never leaves a serialized string, array, list or serializable class null.
        internal static void FillDefaults(object target)
        {
            FillDefaults(target, 0);
        }

        private static void FillDefaults(object target, int depth)
        {
            // Nested classes are filled only down to depth 7 here, eight levels counting the top
            // object, while Unity goes down ten levels.
            if (depth > 7)
                return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType)
                    continue;
                Type t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(target, "");
                else if (t.IsArray)
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (IsPlainClass(t) && !t.IsAbstract)
                {
                    object value = New(t);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                        FillDefaults(value, depth + 1);
                    }
                }
            }
        }

        // Copies the serialized fields of one object onto another of the same type.
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        internal static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            Object uo = value as Object;
            if (uo != null)
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
                return value;
            if (t.IsValueType)
            {
                // A serializable struct of the project's own is copied field by field (its references remapped as
                // Unity does); the engine's own structs (Vector3, Color...) hold no references.
                if (!t.IsSerializable || t.Namespace == "UnityEngine")
                    return value;
                object boxed = Activator.CreateInstance(t);
                CopyFields(value, boxed, map);
                return boxed;
            }
            object done;
            // Through the map, an object reached twice stays shared in the clone, while Unity
            // without [SerializeReference] gives each field its own copy.
            if (map.TryGetValue(value, out done))
                return done;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[value] = list;
                foreach (object item in (IList)value)
                    list.Add(Copy(item, map));
                return list;
            }
            if (!t.IsSerializable || value is Delegate)
                return value;
            object obj = New(t);
            if (obj == null)
                return value;
            map[value] = obj;
            CopyFields(value, obj, map);
            return obj;
        }
    }
}

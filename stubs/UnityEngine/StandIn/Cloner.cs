// Stand-in for the Unity engine: Object.Instantiate. A GameObject is cloned deep, with its children, components and
// serialized field values; references that point inside the original point at the clone's objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        internal static Dictionary<object, object> NewMap()
        {
            return new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp != null)
                go = comp.gameObject;
            if (go != null)
            {
                Dictionary<object, object> map = NewMap();
                GameObject clone = CloneTree(go, map);
                clone.name = go.name + "(Clone)";
                Enter(clone, parent, worldSpace, position, rotation, go);
                return comp != null ? (Object)map[comp] : clone;
            }
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            ScriptableObject so = copy as ScriptableObject;
            if (so != null)
            {
                Serializer.CopyFields(original, copy, NewMap());
            }
            else
            {
                // Objects that are neither GameObjects nor ScriptableObjects get a shallow copy in
                // this stub: reference fields, arrays included, stay shared with the original and
                // readonly fields are not copied, whereas Unity's instantiated asset owns its own
                // data.
                for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly)
                            f.SetValue(copy, f.GetValue(original));
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            if (so != null)
                World.AwakeAsset(so);
            return copy;
        }

        // Builds the copy as an asset first (no lifecycle), then lets it enter the scene.
        internal static GameObject CloneTree(GameObject original, Dictionary<object, object> map)
        {
            bool was = World.BuildingAsset;
            World.BuildingAsset = true;
            try
            {
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                GameObject clone = CloneNode(original, null, map, pairs);
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    ISerializationCallbackReceiver before = p.Key as ISerializationCallbackReceiver;
                    if (before != null)
                        before.OnBeforeSerialize();
                    Serializer.CopyFields(p.Key, p.Value, map);
                    ISerializationCallbackReceiver after = p.Value as ISerializationCallbackReceiver;
                    if (after != null)
                        after.OnAfterDeserialize();
                    Behaviour b = p.Key as Behaviour;
                    if (b != null)
                        ((Behaviour)p.Value).enabledFlag = b.enabledFlag;
                }
                return clone;
            }
            finally
            {
                World.BuildingAsset = was;
            }
        }

        private static GameObject CloneNode(GameObject original, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone = new GameObject(original.name);
            clone.tag = original.tag;
            clone.layer = original.layer;
            clone.activeSelfFlag = original.activeSelfFlag;
            map[original] = clone;
            map[original.transform] = clone.transform;
            pairs.Add(new KeyValuePair<Component, Component>(original.transform, clone.transform));
            if (parent != null)
                clone.transform.SetParent(parent, false);
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                clone.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in original.transform.ChildList())
            {
                if (!child.destroyed)
                    CloneNode(child.gameObject, clone.transform, map, pairs);
            }
            return clone;
        }

        // The copy enters the active scene under its parent, and wakes up where it is active.
        internal static void Enter(GameObject clone, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation, GameObject original)
        {
            AdoptTree(clone);
            bool active = clone.activeSelfFlag;
            clone.activeSelfFlag = false;
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
                if (worldSpace && original != null && !position.HasValue)
                {
                    clone.transform.position = original.transform.position;
                    clone.transform.rotation = original.transform.rotation;
                }
            }
            if (position.HasValue)
                clone.transform.position = position.Value;
            if (rotation.HasValue)
                clone.transform.rotation = rotation.Value;
            clone.activeSelfFlag = active;
            World.RefreshActivation(clone);
        }

        private static void AdoptTree(GameObject go)
        {
            World.Adopt(go);
            foreach (Transform child in go.transform.children)
                AdoptTree(child.gameObject);
        }
    }
}

// Stand-in for the Unity engine: the player's registry of live objects and their lifecycle in Unity's order
// (Awake inside AddComponent or on first activation, OnEnable/OnDisable, Start before the first Update,
// Destroy at the end of the frame, OnDestroy), and the scenes the objects belong to.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class World
    {
        // While a view (prefab) is read, its objects are assets: not in a scene, no lifecycle.
        [ThreadStatic] internal static bool BuildingAsset;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();

        internal static List<GameObject> LiveObjects()
        {
            return new List<GameObject>(objects);
        }

        internal static List<Behaviour> LiveBehaviours()
        {
            return new List<Behaviour>(behaviours);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.sceneRef = Scenes.Active;
            go.activeState = go.activeInHierarchy;
        }

        // A clone or a view's object enters the scene.
        internal static void Adopt(GameObject go)
        {
            go.isAsset = false;
            objects.Add(go);
            go.sceneRef = Scenes.Active;
            go.activeState = false;
            foreach (Component c in go.components)
            {
                if (c is Behaviour)
                    behaviours.Add((Behaviour)c);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform))
                return go.transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.FullName);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (need != null && go.GetComponent(need) == null && !need.IsAbstract)
                        AddComponent(go, need);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null && !go.isAsset)
            {
                behaviours.Add(b);
                if (go.activeInHierarchy)
                {
                    Awake(b);
                    if (b.enabledFlag && !b.destroyed && go.activeInHierarchy && !b.enabledState)
                        Enable(b);
                }
            }
            return c;
        }

        private static void Awake(Behaviour b)
        {
            b.awakened = true;
            Messages.Call(b, "Awake");
        }

        private static void Enable(Behaviour b)
        {
            b.enabledState = true;
            Messages.Call(b, "OnEnable");
        }

        private static void Disable(Behaviour b)
        {
            b.enabledState = false;
            Messages.Call(b, "OnDisable");
        }

        internal static void AwakeAsset(ScriptableObject so)
        {
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
        }

        internal static void OnParentChanged(GameObject go)
        {
            if (go.isAsset)
                return;
            Transform p = go.transform.parent;
            if (p != null)
                SetScene(go, p.gameObject.sceneRef);
            RefreshActivation(go);
        }

        private static void SetScene(GameObject go, Scene scene)
        {
            go.sceneRef = scene;
            foreach (Transform c in go.transform.children)
                SetScene(c.gameObject, scene);
        }

        // Calls Awake/OnEnable or OnDisable on the subtree whose active-in-hierarchy state changed.
        internal static void RefreshActivation(GameObject go)
        {
            if (go.isAsset || go.destroyed)
                return;
            bool now = go.activeInHierarchy;
            if (now != go.activeState)
            {
                go.activeState = now;
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || b.destroyed)
                        continue;
                    if (now)
                    {
                        if (!go.activeInHierarchy)
                            break;
                        if (!b.awakened)
                            Awake(b);
                        if (b.enabledFlag && !b.enabledState && !b.destroyed && go.activeInHierarchy)
                            Enable(b);
                    }
                    else
                    {
                        if (b.enabledState)
                            Disable(b);
                        MonoBehaviour mb = b as MonoBehaviour;
                        if (mb != null)
                            Coroutines.StopAll(mb);
                    }
                }
            }
            foreach (Transform child in go.transform.ChildList())
                RefreshActivation(child.gameObject);
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (b.owner == null || b.owner.isAsset || b.destroyed)
                return;
            bool on = b.enabledFlag && b.owner.activeInHierarchy;
            if (on && !b.awakened)
                Awake(b);
            if (on && !b.enabledState)
                Enable(b);
            else if (!on && b.enabledState)
                Disable(b);
        }

        // Start runs once, before a behaviour's first Update.
        internal static void RunStarts()
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Messages.Call(b, "Start");
                }
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                    Messages.Call(b, message);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void ProcessDestroy()
        {
            foreach (KeyValuePair<Object, float> p in toDestroy.ToArray())
            {
                if (p.Value <= Time.time)
                {
                    toDestroy.Remove(p);
                    if (!p.Key.destroyed)
                        DestroyNow(p.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (!go.isAsset && go.activeSelfFlag)
                {
                    go.activeSelfFlag = false;
                    RefreshActivation(go);
                }
                DestroyTree(go);
                Transform p = go.transform.parent;
                if (p != null)
                    p.children.Remove(go.transform);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                DestroyComponent(c);
                c.owner.components.Remove(c);
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if (so != null)
            {
                Messages.Call(so, "OnDisable");
                Messages.Call(so, "OnDestroy");
            }
            obj.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            foreach (Transform child in go.transform.ChildList())
                DestroyTree(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (b.enabledState)
                    Disable(b);
                if (b.awakened)
                    Messages.Call(b, "OnDestroy");
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb != null)
                {
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                }
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        internal static void KeepOnLoad(GameObject go)
        {
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SetScene(go, Scenes.DontDestroy);
        }

        internal static int RootIndex(GameObject go)
        {
            int i = 0;
            foreach (GameObject o in objects)
            {
                if (o.transform.parent != null || o.sceneRef != go.sceneRef)
                    continue;
                if (ReferenceEquals(o, go))
                    return i;
                i++;
            }
            return -1;
        }

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> found = new List<Object>();
            bool wantGo = type.IsAssignableFrom(typeof(GameObject)) && type != typeof(Object);
            foreach (GameObject go in objects)
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
                    continue;
                if (wantGo || type == typeof(GameObject))
                {
                    found.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
                }
            }
            return found;
        }

        internal static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                    if (firstOnly)
                        return;
                }
            }
            foreach (Transform child in go.transform.children)
            {
                CollectInChildren(child.gameObject, type, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0)
                    return;
            }
        }

        internal static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
                path = t.gameObject.name + "/" + path;
            return path;
        }

        // GameObject.Find: an active object by name, or by path ("/Root/Child" from a root, "A/B" anywhere).
        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            bool fromRoot = name.StartsWith("/");
            string path = fromRoot ? name.Substring(1) : name;
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (path.IndexOf('/') < 0)
                {
                    if (go.name == path && (!fromRoot || go.transform.parent == null))
                        return go;
                    continue;
                }
                string full = PathOf(go);
                if (full == path || (!fromRoot && full.EndsWith("/" + path)))
                    return go;
            }
            return null;
        }

        // Everything goes: used when a scene is loaded alone and by a restart of the player.
        internal static void DestroyScene(Scene scene)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && go.sceneRef == scene)
                    DestroyNow(go);
            }
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                    DestroyNow(go);
            }
            objects.Clear();
            behaviours.Clear();
            toDestroy.Clear();
            Coroutines.Clear();
            Invokes.Clear();
        }
    }
}

// Stand-in for the Unity engine: the player's scenes. A scene is built by the builder the start registered for its
// name (Player.RegisterScene); loading alone drops the objects that are not kept (DontDestroyOnLoad).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class Scenes
    {
        private sealed class SceneLoad : AsyncOperation
        {
            public string name;
            public LoadSceneMode mode;
            public int requestFrame;

            public override float progress
            {
                // Progress is fixed: 0.9 while activation is held back, as in Unity, but 0.5 for
                // any other pending load, where Unity reports the real loading progress up to 0.9.
                get { return isDone ? 1f : (allowSceneActivation ? 0.5f : 0.9f); }
            }
        }

        private sealed class SceneUnload : AsyncOperation
        {
            public Scene scene;
        }

        private static int nextHandle = 1;
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private static readonly List<string> buildOrder = new List<string>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<SceneLoad> pendingLoads = new List<SceneLoad>();
        private static readonly List<SceneUnload> pendingUnloads = new List<SceneUnload>();

        internal static readonly List<Scene> Loaded = new List<Scene>();
        internal static Scene Active;
        internal static Scene DontDestroy = Make("DontDestroyOnLoad");

        private static Scene Make(string name)
        {
            Scene s = new Scene { handleValue = nextHandle++ };
            names[s.handleValue] = name;
            return s;
        }

        internal static void Register(string name, Action builder)
        {
            builders[name] = builder;
            if (!buildOrder.Contains(name))
                buildOrder.Add(name);
        }

        internal static int BuildCount
        {
            get { return buildOrder.Count; }
        }

        internal static string NameAt(int index)
        {
            return index >= 0 && index < buildOrder.Count ? buildOrder[index] : "";
        }

        internal static int BuildIndexOf(string name)
        {
            return buildOrder.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
        }

        internal static string NameOf(int handle)
        {
            string n;
            return names.TryGetValue(handle, out n) ? n : "";
        }

        internal static bool IsLoaded(int handle)
        {
            return Loaded.Exists(s => s.handleValue == handle) || handle == DontDestroy.handleValue;
        }

        internal static bool SetActive(Scene scene)
        {
            if (!IsLoaded(scene.handleValue))
                return false;
            Scene old = Active;
            Active = scene;
            SceneManager.RaiseActiveChanged(old, scene);
            return true;
        }

        internal static AsyncOperation Request(string name, LoadSceneMode mode)
        {
            SceneLoad op = new SceneLoad { name = name, mode = mode, requestFrame = Time.frameCount };
            pendingLoads.Add(op);
            return op;
        }

        internal static AsyncOperation Unload(Scene scene)
        {
            SceneUnload op = new SceneUnload { scene = scene };
            pendingUnloads.Add(op);
            return op;
        }

        internal static void Move(GameObject go, Scene scene)
        {
            go.sceneRef = scene;
            foreach (Transform t in go.transform.children)
                Move(t.gameObject, scene);
        }

        // Loads a scene now: the start's first scene, and the pending loads at the end of a frame.
        internal static Scene LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene s in Loaded.ToArray())
                {
                    World.DestroyScene(s);
                    Loaded.Remove(s);
                    SceneManager.RaiseUnloaded(s);
                }
            }
            Scene scene = Make(name);
            Loaded.Add(scene);
            Scene previous = Active;
            Active = scene;
            if (mode == LoadSceneMode.Single)
                Time.timeSinceLevelLoad = 0f;
            Action builder;
            // A name with no registered builder still loads, as an empty scene, where Unity
            // refuses to load a scene that is not in the build.
            if (builders.TryGetValue(name, out builder))
                builder();
            if (mode == LoadSceneMode.Additive && previous.IsValid() && IsLoaded(previous.handleValue))
                Active = previous;
            else
                SceneManager.RaiseActiveChanged(previous, scene);
            SceneManager.RaiseLoaded(scene, mode);
            return scene;
        }

        internal static bool Busy
        {
            get { return pendingLoads.Count > 0 || pendingUnloads.Count > 0; }
        }

        internal static void ProcessPending()
        {
            foreach (SceneUnload u in pendingUnloads.ToArray())
            {
                pendingUnloads.Remove(u);
                World.DestroyScene(u.scene);
                Loaded.RemoveAll(s => s.handleValue == u.scene.handleValue);
                if (Active == u.scene && Loaded.Count > 0)
                    Active = Loaded[0];
                SceneManager.RaiseUnloaded(u.scene);
                u.Complete();
            }
            foreach (SceneLoad op in pendingLoads.ToArray())
            {
                if (!op.allowSceneActivation || op.requestFrame >= Time.frameCount)
                    continue;
                pendingLoads.Remove(op);
                LoadNow(op.name, op.mode);
                op.Complete();
            }
        }

        internal static void Clear()
        {
            pendingLoads.Clear();
            pendingUnloads.Clear();
            Loaded.Clear();
            Active = default(Scene);
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager. Engine scenes are not written: a scene's
// objects come from the builder the start (host/) registers for it; a scene with none loads empty.
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded != null)
                sceneLoaded(scene, mode);
        }

        internal static void RaiseUnloaded(Scene scene)
        {
            if (sceneUnloaded != null)
                sceneUnloaded(scene);
        }

        internal static void RaiseActiveChanged(Scene from, Scene to)
        {
            if (activeSceneChanged != null)
                activeSceneChanged(from, to);
        }

        public static int sceneCount
        {
            get { return Scenes.Loaded.Count; }
        }

        public static int sceneCountInBuildSettings
        {
            get { return Scenes.BuildCount; }
        }

        public static Scene GetActiveScene()
        {
            return Scenes.Active;
        }

        public static bool SetActiveScene(Scene scene)
        {
            return Scenes.SetActive(scene);
        }

        public static Scene GetSceneAt(int index)
        {
            return Scenes.Loaded[index];
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (Scene s in Scenes.Loaded)
            {
                if (s.name == name)
                    return s;
            }
            return default(Scene);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Scenes.Request(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(Scenes.NameAt(sceneBuildIndex), LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(Scenes.NameAt(sceneBuildIndex), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Scenes.Request(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return Scenes.Request(Scenes.NameAt(sceneBuildIndex), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Scenes.Unload(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return Scenes.Unload(scene);
        }

        /// <summary>
        /// Always returns true here, even when no loaded scene has that name; Unity returns whether
        /// a scene was unloaded.
        /// </summary>
        public static bool UnloadScene(string sceneName)
        {
            Scenes.Unload(GetSceneByName(sceneName));
            return true;
        }

        /// <summary>
        /// A child object is silently left where it is here; Unity requires a root object and
        /// reports an error otherwise.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent == null)
                Scenes.Move(go, scene);
        }
    }
}

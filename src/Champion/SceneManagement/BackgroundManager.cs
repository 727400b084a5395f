/*
 * Swaps the background scene that sits additively beside the scene named "main". Change filters
 * out invalid or unchanged names, then runs the Load coroutine. Load first moves UIDrawCall
 * objects into "main", then either re-shows a scene that is still loaded or loads the new one
 * asynchronously. It then deals with the previous scene: one whose name contains "superrich" is
 * hidden by switching off its root objects, and any other is unloaded. Finally it makes the new
 * scene active and raises onLoaded. deactiveRootGameObjects records what Hide switched off, so
 * Show re-enables exactly those objects.
 */
using System.Collections;
using System.Collections.Generic;
using Champion.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Champion.SceneManagement
{

    public class BackgroundManager : MonoBehaviour, ILoadable, IGameSceneHandler
    {
        /// <summary>
        /// Set to false in Change and back to true at the end of Load; if the async load returns
        /// null, the coroutine stops and this stays false.
        /// </summary>
        public bool isLoaded { get; private set; }
        public event UnityAction<Scene, LoadSceneMode> onLoaded;
        public event UnityAction<Scene> onUnloaded;
        public Scene current { get; private set; }
        Scene main
        {
            get { return SceneManager.GetSceneByName("main"); }
        }

        /// <summary>
        /// Keyed by scene name; holds only the root objects that Hide itself deactivated, so
        /// objects that were already inactive stay inactive after Show.
        /// </summary>
        private Dictionary<string, HashSet<GameObject>> deactiveRootGameObjects = new Dictionary<string, HashSet<GameObject>>();

        /// <summary>
        /// Substring test, so a name such as "superrich_1" also matches.
        /// </summary>
        bool IsSuperRichScene(string sceneName)
        {
            return sceneName != null && sceneName.Contains("superrich");
        }

        public void Change(GameSceneData scene)
        {
            Change(scene.backgroundName);
        }

        /// <summary>
        /// Loading runs in a coroutine, so callers learn that it has finished through isLoaded or
        /// onLoaded, not on return.
        /// </summary>
        public void Change(string backgroundName)
        {
            if (!ShouldChange(backgroundName))
                return;

            this.isLoaded = false;
            StartCoroutine(Load(backgroundName));
        }

        /// <summary>
        /// A default Scene is invalid, so the first request with a valid value always loads.
        /// Example: current "ring_a" and request "ring_a" gives false, while request "ring_b" gives
        /// true.
        /// </summary>
        public bool ShouldChange(string backgroundName)
        {
            if (!XmlUtil.IsValidValue(backgroundName))
                return false;

            bool empty = !current.IsValid();
            if (empty)
                return true;

            bool changed = string.IsNullOrEmpty(current.name) || !current.name.Equals(backgroundName);
            if (!changed)
                return false;
            return true;
        }

        /// <summary>
        /// These draw-call objects may live in the outgoing scene; moving them into "main" keeps
        /// them from being unloaded along with it.
        /// </summary>
        void PreserveOnUnloadScene()
        {
            foreach (UIDrawCall active in UIDrawCall.activeList)
            {
                SceneManager.MoveGameObjectToScene(active.gameObject, main);
            }

            foreach (UIDrawCall inactive in UIDrawCall.inactiveList)
            {
                SceneManager.MoveGameObjectToScene(inactive.gameObject, main);
            }
        }

        bool CanKeepScene(Scene scene)
        {
            return scene.IsValid() && IsSuperRichScene(scene.name);
        }

        IEnumerator Load(string backgroundName)
        {
            // Captured before any waiting, because current is overwritten once the new scene is in
            // place.
            var prev = current;
            // Taken before the new scene loads, so the call below gets the camera that was main
            // before the switch.
            var mainCamera = Camera.main;
            var mode = LoadSceneMode.Additive;

            PreserveOnUnloadScene();

            var exist = SceneManager.GetSceneByName(backgroundName);
            // A scene kept by Hide is still loaded; its recorded root objects are re-enabled
            // instead of loading it again.
            if (exist.IsValid() && exist.isLoaded)
            {
                Show(exist);
            }
            else
            {
                var loading = SceneManagerExtension.LoadSceneAsync(backgroundName, mode);
                if (loading == null)
                    yield break;

                while (!loading.isDone)
                {
                    yield return null;
                }
            }

            mainCamera.DeactiveMainCameras();

            current = SceneManager.GetSceneByName(backgroundName);
            // onUnloaded fires for the previous scene whether it is hidden or unloaded.
            if (prev.IsValid())
            {
                onUnloaded(prev);

                if (CanKeepScene(prev))
                {
                    Hide(prev);
                }
                else
                {
                    // The record is dropped so that a later load of the same name does not
                    // re-enable stale objects.
                    deactiveRootGameObjects.Remove(prev.name);
                    SceneManager.UnloadSceneAsync(prev);
                }
            }

            // This runs after the previous scene may have been hidden. That scene is therefore
            // unloaded here when the new scene is also a superrich one with a different name.
            ClearHideScenes(backgroundName);

            // The new scene becomes active only after the old one is handled; listeners are told
            // last.
            SceneManager.SetActiveScene(current);
            isLoaded = true;
            onLoaded(current, mode);
        }

        /// <summary>
        /// Does nothing if no record exists for the scene. The record is removed afterwards, so the
        /// next Hide starts a fresh set.
        /// </summary>
        private void Show(Scene scene)
        {
            HashSet<GameObject> deactives = null;
            deactiveRootGameObjects.TryGetValue(scene.name, out deactives);
            if (deactives == null)
                return;

            var objs = scene.GetRootGameObjects();
            foreach (var o in objs)
            {
                if (deactives.Contains(o))
                {
                    o.SetActive(true);
                }
            }

            deactiveRootGameObjects.Remove(scene.name);
        }

        /// <summary>
        /// Reuses an existing set for the name, adding to it; only objects active in the hierarchy
        /// at this moment are switched off and recorded.
        /// </summary>
        private void Hide(Scene scene)
        {
            HashSet<GameObject> deactives = null;
            deactiveRootGameObjects.TryGetValue(scene.name, out deactives);
            if (deactives == null)
            {
                deactives = new HashSet<GameObject>();
                deactiveRootGameObjects.Add(scene.name, deactives);
            }

            var objs = scene.GetRootGameObjects();
            foreach (var o in objs)
            {
                if (o.activeInHierarchy)
                {
                    o.SetActive(false);
                    deactives.Add(o);
                }
            }
        }

        /// <summary>
        /// superrich_1 합성씬이 여러개 로드되었을 땐 중첩으로 그려진다.
        /// 현재 씬을 제외하고 언로드한다.
        /// </summary>
        private void ClearHideScenes(string current)
        {
            if (!IsSuperRichScene(current))
                return;

            // Matching scenes are gathered before any unload starts, so the loop over sceneCount
            // and GetSceneAt sees a fixed set.
            List<Scene> unloads = new List<Scene>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene.IsValid() && IsSuperRichScene(scene.name) && !scene.name.Equals(current))
                {
                    unloads.Add(scene);
                }
            }

            foreach (var scene in unloads)
            {
                SceneManager.UnloadSceneAsync(scene);
                deactiveRootGameObjects.Remove(scene.name);
            }
        }
    }
}

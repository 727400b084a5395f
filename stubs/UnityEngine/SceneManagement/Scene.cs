// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene (a loaded scene: its name and root objects).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handleValue;

        public int handle
        {
            get { return handleValue; }
        }

        public string name
        {
            get { return Scenes.NameOf(handleValue); }
        }

        /// <summary>
        /// Always built from the fixed folder Assets/Scenes here; Unity gives the scene asset's
        /// real path, wherever it sits.
        /// </summary>
        public string path
        {
            get { return "Assets/Scenes/" + name + ".unity"; }
        }

        public int buildIndex
        {
            get { return Scenes.BuildIndexOf(name); }
        }

        public bool isLoaded
        {
            get { return Scenes.IsLoaded(handleValue); }
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public bool IsValid()
        {
            return handleValue != 0;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in World.LiveObjects())
            {
                if (go.transform.parent == null && go.sceneRef.handleValue == handleValue)
                    roots.Add(go);
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handleValue == b.handleValue;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handleValue != b.handleValue;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).handleValue == handleValue;
        }

        public override int GetHashCode()
        {
            return handleValue;
        }
    }
}

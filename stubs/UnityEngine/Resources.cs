// Stand-in for the Unity engine: UnityEngine.Resources, reading src/Resources (README: views, settings, tables);
// missing art comes back as a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return ResourceIndex.Load(path, systemTypeInstance);
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return (T[])LoadAll(path, typeof(T));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            foreach (string file in ResourceIndex.FilesUnder(path))
            {
                Object o = ResourceIndex.LoadFile(file, systemTypeInstance);
                if (o != null && !found.Contains(o))
                    found.Add(o);
            }
            Array array = Array.CreateInstance(systemTypeInstance, found.Count);
            for (int i = 0; i < found.Count; i++)
                array.SetValue(found[i], i);
            return (Object[])array;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest(path, type);
        }

        /// <summary>
        /// Frees nothing here: the returned request only finishes on a later frame, whereas Unity
        /// unloads every asset that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new ResourceRequest(null, typeof(Object));
        }

        /// <summary>
        /// Empty here; Unity frees the asset's memory, and the asset is loaded again on its next
        /// use.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = World.FindObjects(type, true);
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                array.SetValue(found[i], i);
            return (Object[])array;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return (T[])FindObjectsOfTypeAll(typeof(T));
        }
    }

    // Completes on the frame after it is asked for, as the player's loading thread would.
    public class ResourceRequest : AsyncOperation
    {
        private readonly string path;
        private readonly Type type;
        private readonly int frame;
        private Object result;
        private bool loaded;

        internal ResourceRequest(string path, Type type)
        {
            this.path = path;
            this.type = type;
            frame = Time.frameCount;
        }

        protected internal override bool CheckDone()
        {
            if (Time.frameCount > frame)
                Complete();
            return base.CheckDone();
        }

        public Object asset
        {
            get
            {
                if (!loaded && path != null)
                {
                    loaded = true;
                    result = Resources.Load(path, type);
                }
                return result;
            }
        }
    }
}

using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Champion.Util
{
    public abstract class Settings : ScriptableObject
    {
        /// <summary>
        /// The game's settings asset (Configuration), as the NorveVan requests read it.
        /// </summary>
        public static Configuration Instance
        {
            get { return Configuration.Instance; }
        }

        protected virtual void Init()
        {
        }
    }

    /// <summary>
    /// Create Object of T when necessary.
    /// And it's guarentee single instance in game.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class Settings<T> : Settings where T : Settings<T>
    {
        private static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = GetOrCreateInstance();
                    instance.Init();
                }
                return instance;
            }
        }

        /// 
        /// ResourcesName is the same with instances class
        /// 
        public static string ResourcesName
        {
            get
            {
                return typeof(T).Name;
            }
        }

        public static string ResourcesPath
        {
            get
            {
                return "assets/resources";
            }
        }

        private static T GetOrCreateInstance()
        {
            T ret = Resources.Load<T>(ResourcesName);

            if (ret == null)
            {
                ret = CreateInstance<T>();
            }

            return ret;
        }
        void OnDestroy()
        {
            instance = null;
        }
    }
}

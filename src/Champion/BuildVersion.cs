/*
 * Holds build metadata as a ScriptableObject read from a Resources asset and formats a version
 * label from the application version, build number and build type. Instance loads the asset on
 * first access and falls back to an empty in-memory instance if none is found, so callers get a
 * non-null object whose fields may be empty.
 */
using UnityEngine;

namespace Champion
{
    public class BuildVersion : ScriptableObject
    {
        private const string ResourcesPath = "Assets/Resources";
        private const string ResourcesName = "BuildVersion";

        private static BuildVersion _instance;
        public static BuildVersion Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GetOrCreateInstance();
                }
                return _instance;
            }
        }

        public static string Version
        {
            get { return Application.version; }
        }

        public static string BuildType
        {
            get
            {
                string buildType = string.Empty;
                return buildType;
            }
        }

        [SerializeField]
        private string _BuildNumber;
        public string BuildNumber
        {
            get { return _BuildNumber; }
        }

        public string BuildDate
        {
            get { return _BuildDate; }
        }

        public string BuildCommit
        {
            get { return _BuildCommit; }
        }

        /// <summary>
        /// False for the empty fallback instance, or for any asset without a build date.
        /// </summary>
        public bool valid
        {
            get { return string.IsNullOrEmpty(BuildDate) == false;  }
        }

        [SerializeField]
        private string _BuildDate;
        
        [SerializeField]
        private string _BuildCommit;

        /// <summary>
        /// Example: version 1.2.0 with build number 345 gives "v1.2.0 345"; BuildType is empty, so
        /// no parenthesized suffix is added.
        /// </summary>
        public string GetVersionString()
        {
            string verString = string.Format("v{0}", Version);
            if (string.IsNullOrEmpty(BuildNumber) == false)
            {
                verString += string.Format(" {0}", BuildNumber); 
            }
            if (string.IsNullOrEmpty(BuildType) == false)
            {
                verString += string.Format("({0})", BuildType);
            }
            return verString;
        }
        
        private static BuildVersion GetOrCreateInstance()
        {
            BuildVersion instance = Resources.Load<BuildVersion>(ResourcesName);
            if (instance == null)
            {
                instance = ScriptableObject.CreateInstance<BuildVersion>();
            }     
            return instance;
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.Application (the player's paths, platform and version; Quit ends the frame loop).
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Application
    {
        public delegate void LowMemoryCallback();

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string _persistentDataPath;

        public static event LowMemoryCallback lowMemory;
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null)
                logMessageReceived(condition, stackTrace, type);
        }

        internal static void RaiseLowMemory()
        {
            if (lowMemory != null)
                lowMemory();
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isFocused
        {
            get { return true; }
        }

        /// <summary>
        /// This and platform are fixed here, while Unity reports the device the player runs on.
        /// </summary>
        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string version { get; internal set; } = "1.0.0";

        public static string identifier
        {
            get { return "com.example.program"; }
        }

        public static string productName
        {
            get { return "Program"; }
        }

        public static string unityVersion
        {
            get { return "2017.4.0f1"; }
        }

        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        // A folder of the working directory, unless the start sets another.
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                    _persistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                return _persistentDataPath;
            }
            internal set { _persistentDataPath = value; }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(persistentDataPath, "cache"); }
        }

        public static string dataPath
        {
            // Unity keeps its data and cache folders apart from persistentDataPath; here both lie
            // inside it.
            get { return Path.Combine(persistentDataPath, "data"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static void OpenURL(string url)
        {
            // Only writes the address out, while Unity hands it to the system to open.
            Player.Output.WriteLine("[open url] " + url);
        }

        public static void Quit()
        {
            Player.RequestQuit();
        }
    }
}

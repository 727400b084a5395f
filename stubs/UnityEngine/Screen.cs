// Stand-in for the Unity engine: UnityEngine.Screen (the host's screen: 1280x720; SetResolution keeps the values).
namespace UnityEngine
{
    public sealed class Screen
    {
        private static int _width = 1280;
        private static int _height = 720;
        private static int _sleepTimeout = SleepTimeout.SystemSetting;

        public static int width
        {
            get { return _width; }
        }

        public static int height
        {
            get { return _height; }
        }

        /// <summary>
        /// Fixed at 160 here; Unity reports the display's DPI, or 0 if unknown.
        /// </summary>
        public static float dpi
        {
            get { return 160f; }
        }

        public static int sleepTimeout
        {
            get { return _sleepTimeout; }
            set { _sleepTimeout = value; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width > 0)
                _width = width;
            if (height > 0)
                _height = height;
        }
    }
}

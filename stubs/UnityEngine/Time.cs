// Stand-in for the Unity engine: UnityEngine.Time (advances by a fixed step per frame; realtimeSinceStartup is real).
using System.Diagnostics;

namespace UnityEngine
{
    public class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static float _timeScale = 1f;

        internal static float step = 1f / 30f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedUnscaledTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static int captureFramerate { get; set; }

        public static float smoothDeltaTime
        {
            // Unlike Unity, which smooths over recent frames, this is the current deltaTime
            // unchanged.
            get { return deltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            // Each frame adds the fixed step, ignoring maximumDeltaTime and captureFramerate,
            // unlike Unity; fixedTime simply copies time instead of stepping by fixedDeltaTime.
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * _timeScale;
            unscaledTime += step;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            fixedTime = time;
            fixedUnscaledTime = unscaledTime;
        }
    }
}

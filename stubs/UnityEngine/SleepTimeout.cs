// Stand-in for the Unity engine: UnityEngine.SleepTimeout (the values Screen.sleepTimeout takes).
namespace UnityEngine
{
    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}

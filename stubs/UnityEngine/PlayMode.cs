// Stand-in for the Unity engine: UnityEngine.PlayMode (Unity's values).

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }
}

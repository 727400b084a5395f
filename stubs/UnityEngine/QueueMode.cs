// Stand-in for the Unity engine: UnityEngine.QueueMode (Unity's values).

namespace UnityEngine
{
    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }
}

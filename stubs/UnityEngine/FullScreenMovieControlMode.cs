// Stand-in for the Unity engine: UnityEngine.FullScreenMovieControlMode (Unity's values).

namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }
}

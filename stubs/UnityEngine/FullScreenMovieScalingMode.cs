// Stand-in for the Unity engine: UnityEngine.FullScreenMovieScalingMode (Unity's values).

namespace UnityEngine
{
    public enum FullScreenMovieScalingMode
    {
        None = 0,
        AspectFit = 1,
        AspectFill = 2,
        Fill = 3
    }
}

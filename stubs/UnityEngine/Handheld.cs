// Stand-in for the Unity engine: UnityEngine.Handheld (device features: movies play instantly, nothing shown).
namespace UnityEngine
{
    public class Handheld
    {
        // The movie is not shown; it counts as played to its end at once.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            return true;
        }
    }
}

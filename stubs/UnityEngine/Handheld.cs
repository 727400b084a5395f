// Stand-in for the Unity engine: UnityEngine.Handheld (device features: movies play instantly, nothing shown;
// vibrations are counted, nothing is felt).
namespace UnityEngine
{
    public class Handheld
    {
        // How many times the device was told to vibrate.
        public static int VibrationCount { get; private set; }

        public static void Vibrate()
        {
            VibrationCount++;
        }

        // The movie is not shown; it counts as played to its end at once.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            return true;
        }
    }
}

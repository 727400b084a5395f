// Stand-in for the Unity engine: UnityEngine.QualitySettings (the quality level kept, among Unity's six levels).
namespace UnityEngine
{
    public sealed class QualitySettings
    {
        private const int LevelCount = 6;
        private static int level = 3;

        public static void IncreaseLevel()
        {
            if (level < LevelCount - 1)
                level++;
        }

        public static void DecreaseLevel()
        {
            if (level > 0)
                level--;
        }
    }
}

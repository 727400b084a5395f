// Stand-in for the Unity engine: UnityEngine.QualitySettings (the quality level kept, Unity's six levels).
namespace UnityEngine
{
    public sealed class QualitySettings
    {
        private static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        private static int level = 3;

        public static string[] names
        {
            get { return (string[])levelNames.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            if (index >= 0 && index < levelNames.Length)
                level = index;
        }

        public static void IncreaseLevel()
        {
            IncreaseLevel(false);
        }

        public static void IncreaseLevel(bool applyExpensiveChanges)
        {
            if (level < levelNames.Length - 1)
                level++;
        }

        public static void DecreaseLevel()
        {
            DecreaseLevel(false);
        }

        public static void DecreaseLevel(bool applyExpensiveChanges)
        {
            if (level > 0)
                level--;
        }
    }
}

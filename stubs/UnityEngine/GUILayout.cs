// Stand-in for the Unity engine: UnityEngine.GUILayout (automatic-layout GUI: draws nothing, no button is
// ever clicked).
namespace UnityEngine
{
    public class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.GUILayoutOption (a layout option for GUILayout calls).
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.AnimationCullingType (Unity's values).

namespace UnityEngine
{
    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1
    }
}

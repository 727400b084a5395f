// Stand-in for the Unity engine: UnityEngine.AudioListener (the ears of the scene; hears nothing).
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}

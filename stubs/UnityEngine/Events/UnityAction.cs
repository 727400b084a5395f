// Stand-in for the Unity engine: UnityEngine.Events.UnityAction (a callback with no arguments).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

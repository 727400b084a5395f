// Stand-in for the Unity engine: UnityEngine.Events.UnityAction<T0, T1> (a callback with two arguments).
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

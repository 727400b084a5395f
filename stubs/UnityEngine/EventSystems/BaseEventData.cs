// Stand-in for the Unity engine: UnityEngine.EventSystems.BaseEventData (the data an event carries to its handlers).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}

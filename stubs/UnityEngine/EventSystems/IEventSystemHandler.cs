// Stand-in for the Unity engine: UnityEngine.EventSystems.IEventSystemHandler (marks a component that
// ExecuteEvents can deliver to).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}

// Stand-in for the Unity engine: UnityEngine.SphereCollider (a sphere-shaped collider; no physics runs).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
    }
}

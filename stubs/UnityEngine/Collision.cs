// Stand-in for the Unity engine: UnityEngine.Collision (what OnCollisionEnter/Exit receive; no physics runs,
// so the engine never makes one).
namespace UnityEngine
{
    public class Collision
    {
    }
}

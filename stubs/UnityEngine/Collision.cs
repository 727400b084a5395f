// Stand-in for the Unity engine: UnityEngine.Collision (what OnCollisionEnter/Exit receive; no physics
// runs, so the engine never makes one).
namespace UnityEngine
{
    public class Collision
    {
        public Collider collider { get; internal set; }

        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }
    }
}

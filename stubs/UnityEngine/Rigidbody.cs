// Stand-in for the Unity engine: UnityEngine.Rigidbody (velocity kept; no physics runs).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private Vector3 _velocity;

        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        // No physics runs, so there is no simulation to put to sleep or wake.
        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }
    }
}

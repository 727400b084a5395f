// Stand-in for the Unity engine: UnityEngine.Rigidbody (velocity and sleep state kept; no physics runs).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private Vector3 _velocity;
        private bool sleeping;

        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public bool IsSleeping()
        {
            return sleeping;
        }

        public void Sleep()
        {
            sleeping = true;
        }

        public void WakeUp()
        {
            sleeping = false;
        }
    }
}

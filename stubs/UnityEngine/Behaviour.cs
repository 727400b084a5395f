// Stand-in for the Unity engine: UnityEngine.Behaviour (a component that can be enabled; OnEnable/OnDisable).
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awakened;
        internal bool started;
        internal bool enabledState;     // OnEnable was called and OnDisable not since

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                World.RefreshEnabled(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && owner != null && owner.activeInHierarchy && awakened; }
        }
    }
}

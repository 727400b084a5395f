// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent (a list of callbacks raised together: the calls a view
// sets, m_Calls, then the listeners added by code).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [System.Serializable]
    public class UnityEvent
    {
        [SerializeField]
        private List<PersistentCall> m_Calls = new List<PersistentCall>();
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call != null)
                listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (PersistentCall call in m_Calls.ToArray())
                call.Invoke();
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

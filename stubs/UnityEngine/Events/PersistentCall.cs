// Stand-in for the Unity engine: a UnityEvent's call set in the editor (a view's event: the method by name on a
// target object, as SendMessage finds it).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string methodName;

        public void Invoke()
        {
            if (target != null && !string.IsNullOrEmpty(methodName))
                target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.UI.Button (a uGUI button: its click event; nothing is drawn).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}

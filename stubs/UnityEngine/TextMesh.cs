// Stand-in for the Unity engine: UnityEngine.TextMesh (3D text: the text kept, nothing drawn).
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }
}

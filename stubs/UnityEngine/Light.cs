// Stand-in for the Unity engine: UnityEngine.Light (its color kept; lights nothing).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [SerializeField]
        private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.Texture (size and sampling settings; no pixels on a GPU).
namespace UnityEngine
{
    public class Texture : Object
    {
        /// <summary>
        /// Starts at 64 by 64 here; Unity reads the size from the texture's data.
        /// </summary>
        [SerializeField]
        private int m_Width = 64;

        [SerializeField]
        private int m_Height = 64;

        [SerializeField]
        private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;

        protected Texture()
        {
        }

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public TextureWrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        internal void SetSize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
        }
    }
}

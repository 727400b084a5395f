// Stand-in for the Unity engine: UnityEngine.RenderTexture (a render target that is never drawn into).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        [SerializeField]
        private int m_Depth = 24;

        [SerializeField]
        private RenderTextureFormat m_Format = RenderTextureFormat.Default;

        private bool created;

        private RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
            m_Depth = depth;
            m_Format = format;
        }

        public int depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public RenderTextureFormat format
        {
            get { return m_Format; }
            set { m_Format = value; }
        }

        public bool Create()
        {
            created = true;
            return true;
        }

        public void Release()
        {
            created = false;
        }

        public bool IsCreated()
        {
            return created;
        }
    }
}

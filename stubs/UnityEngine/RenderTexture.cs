// Stand-in for the Unity engine: UnityEngine.RenderTexture (a render target that is never drawn into).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        [SerializeField]
        private int m_Depth = 24;

        [SerializeField]
        private RenderTextureFormat m_Format = RenderTextureFormat.Default;

        private RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
            m_Depth = depth;
            m_Format = format;
        }

        // Makes the texture on the graphics device: there is none, so it always succeeds.
        public bool Create()
        {
            return true;
        }

        // Frees the texture on the graphics device: there is none to free.
        public void Release()
        {
        }
    }
}

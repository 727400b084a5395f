// Stand-in for the Unity engine: UnityEngine.MeshRenderer (a Renderer for a mesh; nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}

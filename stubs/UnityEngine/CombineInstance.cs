// Stand-in for the Unity engine: UnityEngine.CombineInstance (one part for Mesh.CombineMeshes).
namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }

        public int subMeshIndex { get; set; }
    }
}

// Stand-in for the Unity engine: UnityEngine.Mesh (sub-mesh count and blend shape names; no geometry).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        [SerializeField]
        private int m_SubMeshCount = 1;

        [SerializeField]
        private string[] m_BlendShapeNames = new string[0];

        public Mesh()
        {
        }

        public int subMeshCount
        {
            get { return m_SubMeshCount; }
            set { m_SubMeshCount = value; }
        }

        public int blendShapeCount
        {
            get { return m_BlendShapeNames != null ? m_BlendShapeNames.Length : 0; }
        }

        public string GetBlendShapeName(int shapeIndex)
        {
            if (m_BlendShapeNames == null || shapeIndex < 0 || shapeIndex >= m_BlendShapeNames.Length)
                throw new System.ArgumentOutOfRangeException("shapeIndex");
            return m_BlendShapeNames[shapeIndex];
        }

        // Combines the parts' sub-meshes: one sub-mesh per part unless they are merged. Blend shapes
        // are not carried over, as in Unity.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            int n = combine != null ? combine.Length : 0;
            m_SubMeshCount = mergeSubMeshes ? (n > 0 ? 1 : 0) : n;
            m_BlendShapeNames = new string[0];
        }

        public void RecalculateBounds()
        {
        }

        public void Clear()
        {
            m_SubMeshCount = 1;
            m_BlendShapeNames = new string[0];
        }
    }
}

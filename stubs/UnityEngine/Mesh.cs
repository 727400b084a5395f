// Stand-in for the Unity engine: UnityEngine.Mesh (sub-mesh count and blend shape names; no geometry).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        [SerializeField]
        private int m_SubMeshCount = 1;

        [SerializeField]
        private string[] m_BlendShapeNames = new string[0];

        [SerializeField]
        private Bounds m_LocalAABB;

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

        public Bounds bounds
        {
            get { return m_LocalAABB; }
            set { m_LocalAABB = value; }
        }

        public string GetBlendShapeName(int shapeIndex)
        {
            if (m_BlendShapeNames == null || shapeIndex < 0 || shapeIndex >= m_BlendShapeNames.Length)
                throw new System.ArgumentOutOfRangeException("shapeIndex");
            return m_BlendShapeNames[shapeIndex];
        }

        public int GetBlendShapeIndex(string blendShapeName)
        {
            return m_BlendShapeNames != null ? System.Array.IndexOf(m_BlendShapeNames, blendShapeName) : -1;
        }

        // Combines the parts' sub-meshes: one sub-mesh per part unless they are merged. Blend shapes
        // are not carried over, as in Unity.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            int n = combine != null ? combine.Length : 0;
            m_SubMeshCount = mergeSubMeshes ? (n > 0 ? 1 : 0) : n;
            m_BlendShapeNames = new string[0];
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            CombineMeshes(combine, mergeSubMeshes, true);
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            CombineMeshes(combine, true, true);
        }

        public void RecalculateBounds()
        {
        }

        public void Clear()
        {
            m_SubMeshCount = 1;
            m_BlendShapeNames = new string[0];
            m_LocalAABB = new Bounds();
        }
    }
}

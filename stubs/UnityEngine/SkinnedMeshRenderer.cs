// Stand-in for the Unity engine: UnityEngine.SkinnedMeshRenderer (mesh, bones and blend shape weights kept).
using System.Collections.Generic;

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField]
        private Mesh m_Mesh;

        [SerializeField]
        private Transform[] m_Bones = new Transform[0];

        [SerializeField]
        private Transform m_RootBone;

        [SerializeField]
        private bool m_UpdateWhenOffscreen;

        private readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public Transform[] bones
        {
            get { return m_Bones; }
            set { m_Bones = value; }
        }

        public Transform rootBone
        {
            get { return m_RootBone; }
            set { m_RootBone = value; }
        }

        public bool updateWhenOffscreen
        {
            get { return m_UpdateWhenOffscreen; }
            set { m_UpdateWhenOffscreen = value; }
        }

        /// <summary>
        /// This stub only records the weight by index, while Unity applies it to the mesh's blend
        /// shape of that index when the mesh is skinned and drawn.
        /// </summary>
        public void SetBlendShapeWeight(int index, float value)
        {
            blendShapeWeights[index] = value;
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.Renderer (materials and draw settings kept; nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        [SerializeField]
        private Material[] m_Materials = new Material[0];

        // Which slots already hold this renderer's own copy (Unity's "material instance").
        private bool[] instanced;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // Nothing is drawn, so an enabled renderer on an active object counts as seen.
        public bool isVisible
        {
            get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials == null || m_Materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
                MarkShared(0);
            }
        }

        public Material[] sharedMaterials
        {
            get { return m_Materials != null ? (Material[])m_Materials.Clone() : new Material[0]; }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                instanced = null;
            }
        }

        // The renderer's own copy of its first material, made on first use as Unity does. A renderer
        // whose material is missing art gets a blank one.
        public Material material
        {
            get
            {
                if (m_Materials == null || m_Materials.Length == 0)
                    m_Materials = new Material[1];
                return Instance(0);
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                if (m_Materials == null)
                    m_Materials = new Material[0];
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++)
                    result[i] = Instance(i);
                return result;
            }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                instanced = new bool[m_Materials.Length];
                for (int i = 0; i < instanced.Length; i++)
                    instanced[i] = true;
            }
        }

        private Material Instance(int i)
        {
            if (instanced == null || instanced.Length != m_Materials.Length)
            {
                bool[] grown = new bool[m_Materials.Length];
                if (instanced != null)
                    System.Array.Copy(instanced, grown, System.Math.Min(instanced.Length, grown.Length));
                instanced = grown;
            }
            if (!instanced[i] || m_Materials[i] == null)
            {
                Material shared = m_Materials[i];
                Material copy = shared != null ? new Material(shared) : new Material((Shader)null);
                copy.name = (shared != null ? shared.name : "Default-Material") + " (Instance)";
                m_Materials[i] = copy;
                instanced[i] = true;
            }
            return m_Materials[i];
        }

        private void MarkShared(int i)
        {
            if (instanced != null && i < instanced.Length)
                instanced[i] = false;
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.Material (a shader and its property values, kept in memory).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [SerializeField]
        private Shader m_Shader;

        [SerializeField]
        private int m_CustomRenderQueue = -1;

        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        // A blank material, as the engine makes for missing art.
        private Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
            if (shader != null)
                name = shader.name;
        }

        // A copy of the source: its shader, queue and property values.
        public Material(Material source)
        {
            if (source == null)
                return;
            name = source.name;
            m_Shader = source.m_Shader;
            m_CustomRenderQueue = source.m_CustomRenderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        // -1 means the shader's queue, as in Unity.
        public int renderQueue
        {
            get
            {
                if (m_CustomRenderQueue >= 0)
                    return m_CustomRenderQueue;
                return m_Shader != null ? m_Shader.renderQueue : 2000;
            }
            set { m_CustomRenderQueue = value; }
        }

        // A property the material was given, or one every shader here is taken to have (_Color, _MainTex).
        public bool HasProperty(string name)
        {
            if (name == null)
                return false;
            return name == "_Color" || name == "_MainTex" || colors.ContainsKey(name) || floats.ContainsKey(name)
                || textures.ContainsKey(name);
        }

        public bool HasProperty(int nameID)
        {
            return HasProperty(Shader.PropertyName(nameID));
        }

        public void SetColor(string name, Color value)
        {
            // Any name is stored, whether or not the shader declares it, and from then on
            // HasProperty reports it. Unity's HasProperty asks the material's shader instead, so a
            // value set under a name the shader lacks does not count there. The same holds for
            // SetFloat and SetTexture.
            colors[name] = value;
        }

        public void SetColor(int nameID, Color value)
        {
            SetColor(Shader.PropertyName(nameID), value);
        }

        // Unset: white for _Color (the usual shader default), else transparent black.
        public Color GetColor(string name)
        {
            Color c;
            if (colors.TryGetValue(name, out c))
                return c;
            return name == "_Color" ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 0f);
        }

        public Color GetColor(int nameID)
        {
            return GetColor(Shader.PropertyName(nameID));
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetFloat(int nameID, float value)
        {
            SetFloat(Shader.PropertyName(nameID), value);
        }

        public float GetFloat(string name)
        {
            float f;
            return floats.TryGetValue(name, out f) ? f : 0f;
        }

        public float GetFloat(int nameID)
        {
            return GetFloat(Shader.PropertyName(nameID));
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public void SetTexture(int nameID, Texture value)
        {
            SetTexture(Shader.PropertyName(nameID), value);
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            return textures.TryGetValue(name, out t) ? t : null;
        }

        public Texture GetTexture(int nameID)
        {
            return GetTexture(Shader.PropertyName(nameID));
        }
    }
}

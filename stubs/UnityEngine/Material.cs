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
        private Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
        private HashSet<string> keywords = new HashSet<string>();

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

        public Material(Material source)
        {
            if (source == null)
                return;
            name = source.name;
            CopyPropertiesFromMaterial(source);
            m_Shader = source.m_Shader;
            m_CustomRenderQueue = source.m_CustomRenderQueue;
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

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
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

        public string[] shaderKeywords
        {
            get { return new List<string>(keywords).ToArray(); }
            set
            {
                keywords.Clear();
                if (value != null)
                {
                    foreach (string k in value)
                        keywords.Add(k);
                }
            }
        }

        // A property the material was given, or one every shader here is taken to have (_Color, _MainTex).
        public bool HasProperty(string name)
        {
            if (name == null)
                return false;
            return name == "_Color" || name == "_MainTex" || colors.ContainsKey(name) || floats.ContainsKey(name)
                || vectors.ContainsKey(name) || textures.ContainsKey(name);
        }

        public bool HasProperty(int nameID)
        {
            return HasProperty(Shader.PropertyName(nameID));
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void SetColor(int nameID, Color value)
        {
            SetColor(Shader.PropertyName(nameID), value);
        }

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

        public void SetInt(string name, int value)
        {
            SetFloat(name, value);
        }

        public void SetInt(int nameID, int value)
        {
            SetFloat(nameID, value);
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public int GetInt(int nameID)
        {
            return (int)GetFloat(nameID);
        }

        public void SetVector(string name, Vector4 value)
        {
            vectors[name] = value;
        }

        public void SetVector(int nameID, Vector4 value)
        {
            SetVector(Shader.PropertyName(nameID), value);
        }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            return vectors.TryGetValue(name, out v) ? v : new Vector4(0f, 0f, 0f, 0f);
        }

        public Vector4 GetVector(int nameID)
        {
            return GetVector(Shader.PropertyName(nameID));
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

        public void SetTextureOffset(string name, Vector2 value)
        {
            textureOffsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return textureOffsets.TryGetValue(name, out v) ? v : new Vector2(0f, 0f);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            textureScales[name] = value;
        }

        public Vector2 GetTextureScale(string name)
        {
            Vector2 v;
            return textureScales.TryGetValue(name, out v) ? v : new Vector2(1f, 1f);
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return keywords.Contains(keyword);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null)
                return;
            colors = new Dictionary<string, Color>(mat.colors);
            floats = new Dictionary<string, float>(mat.floats);
            vectors = new Dictionary<string, Vector4>(mat.vectors);
            textures = new Dictionary<string, Texture>(mat.textures);
            textureOffsets = new Dictionary<string, Vector2>(mat.textureOffsets);
            textureScales = new Dictionary<string, Vector2>(mat.textureScales);
            keywords = new HashSet<string>(mat.keywords);
        }
    }
}

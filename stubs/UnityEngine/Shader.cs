// Stand-in for the Unity engine: UnityEngine.Shader (a named shader; global properties kept in memory).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        private static readonly List<string> propertyNames = new List<string>();
        private static readonly Dictionary<string, Color> globalColors = new Dictionary<string, Color>();

        [SerializeField]
        private int m_RenderQueue = -1;

        private Shader()
        {
        }

        // Every name is found: shaders are not drawn with, so any name stands for a shader. The
        // same name gives the same object.
        public static Shader Find(string name)
        {
            if (name == null)
                return null;
            Shader shader;
            if (!byName.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                byName[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            if (name == null)
                name = "";
            int id;
            if (!propertyIds.TryGetValue(name, out id))
            {
                id = propertyNames.Count + 1;
                propertyIds[name] = id;
                propertyNames.Add(name);
            }
            return id;
        }

        internal static string PropertyName(int id)
        {
            return id >= 1 && id <= propertyNames.Count ? propertyNames[id - 1] : "#" + id;
        }

        public static void SetGlobalColor(string name, Color color)
        {
            globalColors[name ?? ""] = color;
        }

        // The queue the shader draws in: transparent shaders (by name) at 3000, the others at 2000.
        public int renderQueue
        {
            get
            {
                if (m_RenderQueue >= 0)
                    return m_RenderQueue;
                string n = name ?? "";
                return n.IndexOf("Transparent", System.StringComparison.OrdinalIgnoreCase) >= 0 ? 3000 : 2000;
            }
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.LayerMask (layer names from Unity's built-in table).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField]
        int m_Mask;

        // Unity's built-in layers; 8..31 are the project's own (TagManager), unnamed unless defined.
        static readonly string[] s_LayerNames = CreateBuiltInNames();

        static string[] CreateBuiltInNames()
        {
            string[] names = new string[32];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = "";
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // The layer's name, or "" for an unnamed layer or a number out of 0..31.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_LayerNames.Length)
            {
                return "";
            }
            lock (s_LayerNames)
            {
                return s_LayerNames[layer];
            }
        }

        // The layer named so, or -1.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (s_LayerNames)
            {
                for (int i = 0; i < s_LayerNames.Length; i++)
                {
                    if (s_LayerNames[i] == layerName)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        // The mask of the named layers; unknown names add nothing.
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException("layerNames");
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        // Not Unity API: names a user layer (8..31) as the project's TagManager settings would.
        internal static void DefineLayer(int layer, string layerName)
        {
            if (layer < 8 || layer >= 32)
            {
                throw new ArgumentOutOfRangeException("layer", "User layers are 8..31.");
            }
            lock (s_LayerNames)
            {
                s_LayerNames[layer] = layerName ?? "";
            }
        }
    }
}

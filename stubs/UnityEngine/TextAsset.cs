// Stand-in for the Unity engine: UnityEngine.TextAsset (a text or binary file under Resources).
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] data = new byte[0];

        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text ?? "");
        }

        /// <summary>
        /// No Unity counterpart: bytes come from a file on disk, named after the file without
        /// extension.
        /// </summary>
        internal static TextAsset FromFile(string file)
        {
            TextAsset t = new TextAsset();
            t.data = File.ReadAllBytes(file);
            t.name = Path.GetFileNameWithoutExtension(file);
            return t;
        }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}

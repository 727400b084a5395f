// Stand-in for the Unity engine: UnityEngine.Networking.DownloadHandler (what a UnityWebRequest received).
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Holds the bytes the request wrote; text decodes them as UTF-8 and drops a leading byte order
    /// mark.
    /// </summary>
    public class DownloadHandler
    {
        internal byte[] received;

        public byte[] data
        {
            get { return received; }
        }

        public string text
        {
            get
            {
                byte[] b = received;
                if (b == null)
                    return null;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
    }
}

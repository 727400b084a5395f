// Stand-in for the Unity engine: UnityEngine.Networking.UploadHandler (the body a UnityWebRequest sends).
namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] payload;

        public string contentType { get; set; }
    }
}

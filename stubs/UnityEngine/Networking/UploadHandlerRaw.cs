// Stand-in for the Unity engine: UnityEngine.Networking.UploadHandlerRaw (sends the given bytes).
namespace UnityEngine.Networking
{
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            payload = data;
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.Networking.UploadHandler (the body a UnityWebRequest sends).
using System;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] payload;

        public string contentType { get; set; }

        public byte[] data
        {
            get { return payload; }
        }

        public void Dispose()
        {
        }
    }
}

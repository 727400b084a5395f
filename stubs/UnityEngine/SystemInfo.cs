// Stand-in for the Unity engine: UnityEngine.SystemInfo (the host machine described as a device).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        private static string uniqueId;

        // Stable per machine: a hash of the machine id (or the host name when there is none).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (uniqueId == null)
                {
                    string seed = null;
                    try
                    {
                        if (File.Exists("/etc/machine-id"))
                            seed = File.ReadAllText("/etc/machine-id").Trim();
                    }
                    catch (Exception)
                    {
                        seed = null;
                    }
                    if (string.IsNullOrEmpty(seed))
                        seed = Environment.MachineName;
                    byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(seed));
                    StringBuilder sb = new StringBuilder(32);
                    foreach (byte b in hash)
                        sb.Append(b.ToString("x2"));
                    uniqueId = sb.ToString();
                }
                return uniqueId;
            }
        }

        public static string deviceModel
        {
            get { return "PC"; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static bool supportsVibration
        {
            get { return false; }
        }

        // Nothing is rendered, so every format will do.
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
        {
            return true;
        }
    }
}

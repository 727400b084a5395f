// Stand-in for UnityEngine: GUIUtility (the device's clipboard: systemCopyBuffer keeps the text last copied).
namespace UnityEngine
{
    public static class GUIUtility
    {
        private static string copyBuffer = string.Empty;

        public static string systemCopyBuffer
        {
            get { return copyBuffer; }
            set { copyBuffer = value ?? string.Empty; }
        }
    }
}

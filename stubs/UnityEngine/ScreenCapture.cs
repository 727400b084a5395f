// Stand-in for the Unity engine: UnityEngine.ScreenCapture (a capture of the screen: a texture of the screen's size;
// the stand-in draws nothing, so the picture is blank).
namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture()
        {
            Texture2D texture = new Texture2D(Screen.width, Screen.height);
            texture.name = "ScreenCapture";
            return texture;
        }
    }
}

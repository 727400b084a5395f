// Stand-in for the Unity engine: UnityEngine.GUI (immediate-mode GUI: draws nothing, no button is ever clicked).
namespace UnityEngine
{
    public class GUI
    {
        private static Color _color = new Color(1f, 1f, 1f, 1f);

        public static Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public static int depth { get; set; }

        public static void Label(Rect position, string text)
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}

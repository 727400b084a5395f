// Stand-in for the Unity engine: UnityEngine.Font (a font asset; no glyphs).
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font()
        {
        }
    }
}

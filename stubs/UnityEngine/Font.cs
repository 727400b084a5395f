// Stand-in for the Unity engine: UnityEngine.Font (a font asset; no glyphs, so its texture never rebuilds and
// textureRebuilt is never raised).
using System;

namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font()
        {
        }

#pragma warning disable CS0067
        public static event Action<Font> textureRebuilt;
#pragma warning restore CS0067
    }
}

// Stand-in for the Unity engine: UnityEngine.HideInInspector (editor-only marker; no effect here).
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute
    {
    }
}

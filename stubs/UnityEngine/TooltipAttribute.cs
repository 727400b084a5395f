// Stand-in for the Unity engine: UnityEngine.TooltipAttribute (editor-only hint for a field; also taken on a class,
// where the project's PlayMaker actions that import UnityEngine inside their namespace put it).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }
}

// Stand-in for PlayMaker: HutongGames.PlayMaker.TooltipAttribute (the editor's help text of an action or a field).
using System;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class TooltipAttribute : Attribute
    {
        private readonly string text;

        public TooltipAttribute(string text)
        {
            this.text = text;
        }
    }
}

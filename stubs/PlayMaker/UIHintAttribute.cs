// Stand-in for PlayMaker: HutongGames.PlayMaker.UIHintAttribute (how the editor shows a field).
using System;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class UIHintAttribute : Attribute
    {
        private readonly UIHint hint;

        public UIHintAttribute(UIHint hint)
        {
            this.hint = hint;
        }
    }
}

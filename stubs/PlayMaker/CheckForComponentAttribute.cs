// Stand-in for PlayMaker: HutongGames.PlayMaker.CheckForComponentAttribute (the editor checks the target has a component).
using System;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        private readonly Type type0;

        public CheckForComponentAttribute(Type type0)
        {
            this.type0 = type0;
        }
    }
}

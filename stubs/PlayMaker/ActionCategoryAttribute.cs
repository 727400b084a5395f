// Stand-in for PlayMaker: HutongGames.PlayMaker.ActionCategoryAttribute (the group an action is listed under).
using System;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        private readonly string category;

        public ActionCategoryAttribute(string category)
        {
            this.category = category;
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
            this.category = category.ToString();
        }
    }
}

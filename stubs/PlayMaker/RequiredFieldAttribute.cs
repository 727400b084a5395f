// Stand-in for PlayMaker: HutongGames.PlayMaker.RequiredFieldAttribute (the editor asks for a value in that field).
using System;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }
}

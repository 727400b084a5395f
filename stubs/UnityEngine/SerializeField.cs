// Stand-in for the Unity engine: UnityEngine.SerializeField (marks a private field as saved with its object).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }
}

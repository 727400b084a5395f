// Stand-in for the Unity engine: UnityEngine.PropertyAttribute (base of the inspector field attributes).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
        public int order { get; set; }

        protected PropertyAttribute()
        {
        }
    }
}

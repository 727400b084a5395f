// Stand-in for PlayMaker: HutongGames.PlayMaker.HasFloatSliderAttribute (the editor shows a float field as a slider).
using System;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class HasFloatSliderAttribute : Attribute
    {
        private readonly float minValue;
        private readonly float maxValue;

        public HasFloatSliderAttribute(float minValue, float maxValue)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
        }
    }
}

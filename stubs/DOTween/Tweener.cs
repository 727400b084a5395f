// Stand-in for DOTween: DG.Tweening.Tweener (a tween of one value: from the value it finds when it starts to an end
// value, through a getter and a setter).
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> apply;
        internal bool snapping;

        internal Tweener(Action startup, Action<float> apply, float duration)
        {
            this.startup = startup;
            this.apply = apply;
            this.duration = duration;
        }

        internal override void Startup()
        {
            if (startup != null)
                startup();
        }

        internal override void Apply(float easedShare)
        {
            if (apply != null)
                apply(easedShare);
        }
    }
}

// Stand-in for DOTween: DG.Tweening.TweenParams (settings kept to be given to tweens with SetAs).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Holds only delay, ease, OnStart and OnComplete; DOTween's TweenParams also carries loops,
    /// id, update type and further callbacks.
    /// </summary>
    public class TweenParams
    {
        private float delay;
        private Ease ease = Ease.OutQuad;
        private AnimationCurve easeCurve;
        private TweenCallback onStart;
        private TweenCallback onComplete;

        public TweenParams SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public TweenParams SetEase(Ease ease)
        {
            this.ease = ease;
            easeCurve = null;
            return this;
        }

        public TweenParams SetEase(AnimationCurve animCurve)
        {
            ease = Ease.INTERNAL_Custom;
            easeCurve = animCurve;
            return this;
        }

        public TweenParams OnStart(TweenCallback action)
        {
            onStart = action;
            return this;
        }

        public TweenParams OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal void ApplyTo(Tween t)
        {
            t.delay = delay;
            t.ease = ease;
            t.easeCurve = easeCurve;
            t.onStart = onStart;
            t.onComplete = onComplete;
        }
    }
}

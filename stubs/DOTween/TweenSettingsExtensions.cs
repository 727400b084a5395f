// Stand-in for DOTween: DG.Tweening.TweenSettingsExtensions (a tween's settings, chained: ease, delay, update,
// callbacks, the settings of a TweenParams, a float tween's snapping).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Here SetOptions(snapping) accepts any Tweener, whereas DOTween defines that overload only
    /// for float tweens; SetEase also lacks DOTween's overshoot and period overloads.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.ease = ease;
                t.easeCurve = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null && t.active)
            {
                t.ease = Ease.INTERNAL_Custom;
                t.easeCurve = animCurve;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active)
                t.delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active)
                t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
                t.onComplete = action;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            if (t != null && t.active && tweenParams != null)
                tweenParams.ApplyTo(t);
            return t;
        }

        public static Tweener SetOptions(this Tweener t, bool snapping)
        {
            if (t != null && t.active)
                t.snapping = snapping;
            return t;
        }
    }
}

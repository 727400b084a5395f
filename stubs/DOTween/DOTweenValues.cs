// Stand-in for DOTween: the value tweens DOTween's shortcuts make (a float or a Vector3 from what the getter gives
// when the tween starts to an end value; snapping rounds a float).
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class DOTweenValues
    {
        internal static Tweener Float(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = 0f;
            Tweener tweener = null;
            tweener = new Tweener(() => start = getter(), share =>
            {
                float value = Mathf.LerpUnclamped(start, endValue, share);
                setter(tweener.snapping ? Mathf.Round(value) : value);
            }, duration);
            DOTween.Add(tweener);
            return tweener;
        }

        internal static Tweener Vector3(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 start = UnityEngine.Vector3.zero;
            Tweener tweener = new Tweener(() => start = getter(), share => setter(UnityEngine.Vector3.LerpUnclamped(start, endValue, share)), duration);
            DOTween.Add(tweener);
            return tweener;
        }
    }
}

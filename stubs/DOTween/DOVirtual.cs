// Stand-in for DOTween: DG.Tweening.DOVirtual (tweens of nothing: a call after a delay, a float passed to a callback).
using UnityEngine;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Tweener tweener = new Tweener(null, null, delay);
            tweener.ease = Ease.Linear;
            tweener.isIndependentUpdate = ignoreTimeScale;
            tweener.onStepComplete = callback;
            DOTween.Add(tweener);
            return tweener;
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTweenValues.Float(() => from, x => onVirtualUpdate(x), to, duration);
        }
    }
}

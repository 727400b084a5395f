// Stand-in for DOTween: DG.Tweening.ShortcutExtensions (tweens made from a Transform: its local x, its scale; and
// pausing or killing the tweens of a target).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Tweener tweener = DOTweenValues.Float(() => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration);
            tweener.snapping = snapping;
            tweener.target = target;
            return tweener;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Tweener tweener = DOTweenValues.Vector3(() => target.localScale, v => target.localScale = v, endValue, duration);
            tweener.target = target;
            return tweener;
        }

        public static int DOPause(this Component target)
        {
            return DOTween.Pause(target);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}

// Stand-in for DOTween's NGUI shortcuts: DOFade on an NGUI UIPanel (its alpha tweened). Built when the NGUI stand-in
// is there (stubs/Stubs.csproj).
namespace DG.Tweening
{
    public static class NGUIShortcutExtensions
    {
        public static Tweener DOFade(this UIPanel target, float endValue, float duration)
        {
            Tweener tweener = DOTweenValues.Float(() => target.alpha, x => target.alpha = x, endValue, duration);
            tweener.target = target;
            return tweener;
        }
    }
}

// Stand-in for DOTween: DG.Tweening.Ease (the easing of a tween; INTERNAL_Custom follows an AnimationCurve).
namespace DG.Tweening
{
    /// <summary>
    /// Lacks DOTween's Flash eases and INTERNAL_Zero; INTERNAL_Custom still equals 37.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce,
        INTERNAL_Custom = 37
    }
}

// Stand-in for DOTween Pro: DG.Tweening.Core.DOTweenAnimationType (what a DOTweenAnimation animates; the Transform
// animations are the ones kept).
namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale
    }
}

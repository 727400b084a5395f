// Stand-in for DOTween: DG.Tweening.LoopType (how a looping tween starts its next cycle: again from the start, or
// back and forth).
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }
}

// Stand-in for DOTween: DG.Tweening.Core.DOGetter<T> (reads the value a DOTween.To tween animates).
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
}

// Stand-in for DOTween: DG.Tweening.TweenCallback<T> (a callback given a value, e.g. DOVirtual.Float's).
namespace DG.Tweening
{
    public delegate void TweenCallback<in T>(T value);
}

// Stand-in for DOTween: DG.Tweening.TweenCallback (a tween's callback: start, update, completion...).
namespace DG.Tweening
{
    public delegate void TweenCallback();
}

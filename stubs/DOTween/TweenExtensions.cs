// Stand-in for DOTween: DG.Tweening.TweenExtensions (what is done to a tween: kill it, restart it, ask if it plays).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
                t.Kill(complete);
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t != null)
                t.Restart(includeDelay);
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }
    }
}

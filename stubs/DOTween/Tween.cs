// Stand-in for DOTween: DG.Tweening.Tween (a tween: it waits its delay, starts (taking its start values then, and
// calling OnStart), advances with the frame's time (unscaled if independent), eases, loops if asked,
// calls OnComplete at its end and is then killed unless autoKill is off; Restart, Rewind, Complete, Pause, Kill as
// DOTween does).
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal object id;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;
        internal TweenCallback onStart;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        private bool startupDone;
        private bool playedOnce;
        private float elapsedDelay;
        private float position;
        private int completedLoops;

        // Takes the start values (the first time the tween starts), and sets the value at an eased share of the way.
        internal abstract void Startup();

        internal abstract void Apply(float easedShare);

        private void ApplyAt(float time, int loop)
        {
            float share = EaseManager.Evaluate(ease, easeCurve, time, duration);
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                share = 1f - share;
            Apply(share);
        }

        internal void Update(float deltaTime)
        {
            if (!active || !isPlaying)
                return;
            Object unityTarget = target as Object;
            if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
            {
                // DOTween's safe mode: a tween whose target is gone is killed.
                Kill(false);
                return;
            }
            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                    return;
                deltaTime = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            if (!playedOnce)
            {
                playedOnce = true;
                if (onStart != null)
                    onStart();
                if (!active || !isPlaying)
                    return;
            }
            position += deltaTime;
            while (position >= duration)
            {
                if (loops >= 0 && completedLoops + 1 >= loops)
                {
                    position = duration;
                    ApplyAt(duration, completedLoops);
                    Finish();
                    return;
                }
                completedLoops++;
                position = duration > 0f ? position - duration : 0f;
                if (onStepComplete != null)
                    onStepComplete();
                if (!active || !isPlaying)
                    return;
                if (duration <= 0f)
                    break;
            }
            ApplyAt(position, completedLoops);
        }

        private void Finish()
        {
            isComplete = true;
            isPlaying = false;
            if (onStepComplete != null)
                onStepComplete();
            if (onComplete != null)
                onComplete();
            if (autoKill && isComplete)
                Kill(false);
        }

        internal void Restart(bool includeDelay)
        {
            if (!active)
                return;
            Rewind(includeDelay);
            isPlaying = true;
        }

        internal void Rewind(bool includeDelay)
        {
            if (!active)
                return;
            position = 0f;
            completedLoops = 0;
            isComplete = false;
            isPlaying = false;
            playedOnce = false;
            elapsedDelay = includeDelay ? 0f : delay;
            if (startupDone)
                ApplyAt(0f, 0);
        }

        // Jumps to the end (an endless loop has none), with OnComplete.
        internal void Complete()
        {
            if (!active || isComplete || loops < 0)
                return;
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            completedLoops = loops - 1;
            position = duration;
            ApplyAt(duration, completedLoops);
            Finish();
        }

        internal void Kill(bool complete)
        {
            if (!active)
                return;
            if (complete)
                Complete();
            if (!active)
                return;
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
            if (onKill != null)
                onKill();
        }
    }
}

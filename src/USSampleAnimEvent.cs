/*
 * An animation event that poses AffectedObject by sampling a clip on each processing tick, without
 * playing it. FireEvent only fetches the clip's state, which adds the clip to the Animation
 * component if it is missing. ProcessEvent samples at (skipTime + running time) * playbackSpeed.
 */
using System;

using UnityEngine;
using WellFired;

[USequencerFriendlyName("Animation (Sampling)")]
[USequencerEvent("Custom/Animation/Sampling")]
public class USSampleAnimEvent : USAnimEventBase
{
    public AnimationClip animationClip;
    public float skipTime = 0.0f;            // 재생 시작점
    public float playbackSpeed = 1.0f;

    public virtual AnimationClip animClip {
        get {
            return animationClip;
        }
        set {
            this.animationClip = value;
        }
    }

    public void SetAnimName(String animName)
    {
        Animation anim = GetAnimation();
        // Looks the clip up by name on the object's Animation component and makes it the clip that
        // gets sampled.
        animClip = anim.GetClip(animName);
    }

    public void Update()
    {}

    public override void FireEvent()
    {
        AnimationClip clip = animClip;

        if (!clip)
            return;

        Animation anim = GetAnimation();

        if (!anim)
            return;

        AnimationState state = GetAnimationState(clip);
        if (state == null)
            return;
    }

    public override void ProcessEvent(float deltaTime)
    {
        float delta = (skipTime + deltaTime) * playbackSpeed;

        Simulate(animClip, delta);
    }
}

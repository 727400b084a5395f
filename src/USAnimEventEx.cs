/*
 * Three timeline animation events built on USAnimEventBase. USBlendAnimEvent2 cross-fades into a
 * source clip on fire. Once the value passed to ProcessEvent reaches blendPoint, it cross-fades a
 * single time into a destination clip, and the blended flag prevents a repeat until the next fire
 * or stop. USBlendAnimNoScrubEvent2 moves one clip to layer 1 with ClampForever, cross-fades to it
 * on every tick, and restores layers alongside the base wrap and speed backups. USPlayAnimEvent2
 * sets speed and wrap mode, plays its clip, and while processing poses the object by sampling at
 * the scaled running time.
 */
using System.Collections.Generic;

using UnityEngine;
using WellFired;

[USequencerFriendlyName("Blend Animation")]
[USequencerEvent("Custom/Animation/Blend")]
public class USBlendAnimEvent2 : USAnimEventBase
{
    public AnimationClip animationClipSource;
    public AnimationClip animationClipDest;
    /// <summary>
    /// This is compared directly with the value passed to ProcessEvent. Once that value reaches it,
    /// the fade to animationClipDest happens.
    /// </summary>
    public float blendPoint = 1.0f;

    public bool stopOnExit = true;

    /// <summary>
    /// Set once the destination cross-fade has been issued. FireEvent and StopEvent reset it so the
    /// blend can happen again on replay.
    /// </summary>
    private bool blended = false;

    public void Update()
    {}

    public override void FireEvent()
    {
        Animation anim = GetAnimation();

        if (anim == null)
            return;

        AnimationState sourceState = GetAnimationState(animationClipSource);
        if (sourceState == null)
            return;

        AnimationState destState = GetAnimationState(animationClipDest);
        if (destState == null)
            return;

        // Outside play mode nothing is cross-faded. The state lookups above still add any missing
        // clips to the component.
        if (Application.isPlaying)
        {
            // ClampForever holds the source clip's last frame until the destination fade takes
            // over, and the old wrap mode is backed up for Restore.
            SetWrapMode(animationClipSource, WrapMode.ClampForever);
            anim.CrossFade(animationClipSource.name);
            InvalidateCurrentAnimation(animationClipSource.name);
        }

        blended = false;
    }

    public override void ProcessEvent( float deltaTime )
    {
        Blend(deltaTime);
    }

    private void Blend(float deltaTime)
    {
        if (blended)
            return;

        // Example: with blendPoint 1.0, calls at 0.4 and 0.9 do nothing, and the first call at 1.0
        // or later fades to the destination and sets blended.
        bool bDest = deltaTime >= blendPoint;
        if(bDest)
        {
            var anim = GetAnimation();
            if (anim != null && animationClipDest != null)
            {
                anim.CrossFade(animationClipDest.name);

                InvalidateCurrentAnimation(animationClipDest.name);
            }

            // This is set even when the animation or destination clip is missing, so the check is
            // not repeated on every tick.
            blended = true;
        }
    }

    private void Simulate(float deltaTime)
    {
        bool bDest = deltaTime >= blendPoint;
        AnimationClip anim = bDest ? animationClipDest : animationClipSource;

        if (anim == null)
            return;

        Simulate(anim, deltaTime - blendPoint);
    }

    public override void StopEvent()
    {
        base.StopEvent();

        blended = false;
    }
}

[USequencerFriendlyName("Blend Animation No Scrub")]
[USequencerEvent("Custom/Animation/Blend No Scrub")]
public class USBlendAnimNoScrubEvent2 : USAnimEventBase
{
    public AnimationClip blendedAnimation;

    /// <summary>
    /// Original layers keyed by state name. They are filled on the first change, like the base
    /// class backups, and cleared in Restore.
    /// </summary>
    private Dictionary<string, int> backupLayers = new Dictionary<string, int>();

    public void Update()
    {}

    public override void FireEvent()
    {
        AnimationState blendedState = GetAnimationState(blendedAnimation);

        if (blendedState == null)
            return;

        SetWrapMode(blendedAnimation, WrapMode.ClampForever);
        // Layer 1 sits above layer-0 states, so this clip takes weight first while it plays.
        SetLayer(blendedAnimation, 1);
    }

    private void SetLayer(AnimationClip clip, int layer)
    {
        if (clip == null)
            return;

        AnimationState anim = GetAnimationState(clip);

        if (anim == null)
            return;

        if (layer == anim.layer)
            return;

        if (!backupLayers.ContainsKey(anim.name))
            backupLayers[anim.name] = anim.layer;

        anim.layer = layer;
    }

    public override void ProcessEvent(float deltaTime)
    {
        Animation anim = GetAnimation();

        // This is requested on every tick rather than once, so the fade toward this clip is
        // re-issued for as long as the event runs.
        if (anim != null && blendedAnimation != null)
            anim.CrossFade(blendedAnimation.name);
    }

    public override void StopEvent()
    {
        base.StopEvent();
            
        // base.StopEvent has already restored wrap modes, speeds and layers through Restore. This
        // then halts every animation on the component.
        Animation anim = GetAnimation();

        if (anim != null)
            anim.Stop();
    }

    protected override void Restore()
    {
        base.Restore();
            
        foreach (var state in backupLayers)
        {
            AnimationState anim = GetAnimationState(state.Key);
            if (anim != null)
                anim.layer = state.Value;
        }
            
        backupLayers.Clear();
    }
}

[USequencerFriendlyName("Animation")]
[USequencerEvent("Custom/Animation/Play")]
public class USPlayAnimEvent2 : USAnimEventBase
{
    public AnimationClip animationClip;
    public WrapMode wrapMode = WrapMode.Default;
    public float skipTime = 0.0f;   // 재생 시작점
    public float playbackSpeed = 1.0f;

    /// <summary>
    /// Virtual so that a subclass can supply the clip. FireEvent and ProcessEvent read this
    /// property instead of the animationClip field.
    /// </summary>
    public virtual AnimationClip animClip {
        get {
            return animationClip;
        }
        set {
            this.animationClip = value;
        }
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

        SetSpeed(clip, playbackSpeed);
        SetWrapMode(clip, wrapMode);
            
        // The state exists by now, because GetAnimationState above added the clip if it was
        // missing.
        anim.Play(animClip.name);
            
        InvalidateCurrentAnimation(animClip.name);
    }

    public override void ProcessEvent(float deltaTime)
    {
		// Example: skipTime 0.5, running time 1.0 and playbackSpeed 2 sample the clip at (0.5 +
		// 1.0) * 2 = 3.0 seconds.
		float delta = (skipTime + deltaTime)* playbackSpeed;
		Simulate(animClip, delta);
    }
}

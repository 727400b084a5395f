/*
 * Base class for sequencer events that drive the legacy Animation component on AffectedObject. The
 * first time a subclass changes a clip state's wrap mode or speed, the original value is recorded,
 * and it is put back when the event ends or stops. Subclasses call SetWrapMode and SetSpeed before
 * playing, so each backup dictionary holds only the first value seen per name until Restore
 * applies and clears it. GetAnimationState(AnimationClip) adds the clip to the component when no
 * state of that name exists. Simulate poses the object at a given time by enabling the state just
 * long enough for one Sample call.
 */
using System.Collections.Generic;

using UnityEngine;
using WellFired;

public abstract class USAnimEventBase : USEventBase
{
    /// <summary>
    /// Original wrap modes keyed by AnimationState name. An entry is written only when the name is
    /// absent, so repeated changes within one run keep the very first value.
    /// </summary>
    private Dictionary<string, WrapMode> backupWrapMode = new Dictionary<string, WrapMode>();
    private Dictionary<string, float>    backupSpeed     = new Dictionary<string, float>();

    /// <summary>
    /// Both the end and stop paths call Restore, so changed wrap modes and speeds do not outlive
    /// the event.
    /// </summary>
    public override void EndEvent()
    {
        base.EndEvent();
        Restore();
    }

    public override void StopEvent()
    {
        base.StopEvent();
        Restore();
    }
        
    protected virtual void Restore()
    {
        foreach (var state in backupWrapMode)
        {
            AnimationState anim = GetAnimationState(state.Key);
            // GetAnimationState returns null once AffectedObject or its Animation component is
            // gone. Those entries are skipped, but they are still cleared below.
            if (anim != null)
                anim.wrapMode = state.Value;
        }
            
        backupWrapMode.Clear();

        foreach (var state in backupSpeed)
        {
            AnimationState anim = GetAnimationState(state.Key);
            if (anim != null)
                anim.speed = state.Value;
        }
            
        backupSpeed.Clear();
    }
        
    protected void SetWrapMode(AnimationClip clip, WrapMode mode)
    {
        if (clip == null)
            return;

        AnimationState anim = GetAnimationState(clip);

        if (anim == null)
            return;

        // No change means no backup entry, so Restore never touches a state this event left alone.
        if (mode == anim.wrapMode)
            return;

        // Example: a state at Loop that is set to Once and then to ClampForever stores Loop only
        // once, and Restore returns it to Loop.
        if (!backupWrapMode.ContainsKey(anim.name))
            backupWrapMode[anim.name] = anim.wrapMode;

        anim.wrapMode = mode;
    }

    protected void SetSpeed(AnimationClip clip, float speed)
    {
        if (clip == null)
            return;

        AnimationState anim = GetAnimationState(clip);

        if (anim == null)
            return;

        if (anim.speed == speed)
            return;

        if (!backupSpeed.ContainsKey(anim.name))
            backupSpeed[anim.name] = anim.speed;

        anim.speed = speed;
    }
		
    protected Animation GetAnimation()
    {
        if (AffectedObject == null) 
            return null;

        Animation anim = AffectedObject.GetComponent<Animation>();
        return anim;
    }

    protected AnimationState GetAnimationState(string name)
    {
        Animation anim = GetAnimation();

        if (anim == null)
            return null;

        // Indexing by name gives null when no state has that name. Unlike the clip overload,
        // nothing is added here.
        return anim[name];
    }

    protected AnimationState GetAnimationState(AnimationClip clip)
    {
        Animation anim = GetAnimation();

        if (anim == null || clip == null)
            return null;

        AnimationState state = anim[clip.name];

        if (state == null)
        {
            // The clip is added under its own name so that later name lookups, Play and CrossFade
            // find it.
            anim.AddClip(clip, clip.name);
            state = anim[clip.name];
        }

        return state;
    }

    protected virtual void Simulate(AnimationClip clip, float time)
    {
        Animation anim = GetAnimation();
        AnimationState state = GetAnimationState(clip);

        if (anim == null || state == null)
            return;

        // Play is issued only when the clip is not already playing, so repeated sampling calls do
        // not restart it each time.
        if (!anim.IsPlaying(clip.name))
            anim.Play(clip.name);

        // The state is enabled only around Sample, which evaluates enabled states at their set
        // time. Disabling it again keeps the component from advancing the clip on its own.
        state.time    = time;
        state.enabled = true;

        anim.Sample();

        state.enabled = false;
    }

    protected virtual void InvalidateCurrentAnimation(string animName)
    {
        // This runs only at runtime. The message carries the clip name to the scripts on
        // AffectedObject, and DontRequireReceiver means having no handler is not an error.
        if (Application.isPlaying && AffectedObject != null)
            AffectedObject.SendMessage("InvalidateCurrentAnimation",
                    animName,
                    SendMessageOptions.DontRequireReceiver);
    }
}

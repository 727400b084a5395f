/*
 * Preview-only animation events whose fire, process and stop overrides are empty, so they do no
 * animation work on a timeline. Subclasses expose a clip through the clip property.
 * USPreviewAnimEvent returns its assigned animationClip, while USPreviewAnimEvent2 returns null
 * from both clip and GetAnimClip.
 */
using UnityEngine;
using UnityEngine.Assertions;
using WellFired;

public abstract class USPreviewAnimBase : USAnimEventBase
{
    public float playbackSpeed = 1.0f;
    
    public virtual AnimationClip clip
    {
        get {
            return null;
        }
    }

    private bool skipPlay
    {
        get {
            return Application.isPlaying;
        }
    }

    public override void FireEvent()
    {
    }

    public override void ProcessEvent(float deltaTime)
    {
    }

    public override void StopEvent()
    {
    }
}

[USequencerFriendlyName("Animation (Preview)")]
[USequencerEvent("Custom/Preview/Animation")]
public class USPreviewAnimEvent : USPreviewAnimBase
{
    public AnimationClip animationClip;

    public override AnimationClip clip
    {
        get
        {
            return animationClip;
        }
    }
}

[USequencerFriendlyName("Side Animation (Preview)")]
[USequencerEvent("Custom/Preview/Side Animation")]
public class USPreviewAnimEvent2 : USPreviewAnimBase
{
    public AnimationClip[] animations;

    public override AnimationClip clip
    {
        get {
            return null;
        }
    }

    public AnimationClip GetAnimClip(SideType side)
    {
        return null;
    }
}

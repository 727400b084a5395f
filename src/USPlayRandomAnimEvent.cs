/*
 * A variant of USPlayAnimEvent2 that picks one clip at random from animations on each fire. It
 * then resizes Duration to fit that clip and runs the base play logic, which reads the chosen clip
 * through the overridden animClip.
 */
using System;

using UnityEngine;
using WellFired;

[USequencerFriendlyName("Animation (Random)")]
[USequencerEvent("Custom/Animation/Random Play")]
public class USPlayRandomAnimEvent : USPlayAnimEvent2
{
    public AnimationClip[] animations = new AnimationClip[0];
    protected AnimationClip selected;

    /// <summary>
    /// The setter discards assigned values, so the clip always comes from the latest random pick.
    /// </summary>
    public override AnimationClip animClip {
        get {
            return selected;
        }
        set {
        }
    }

    private void SelectRandomly()
    {
        // Cleared first so that an empty or null list leaves no clip, which makes base.FireEvent
        // return early.
        selected = null;

        if (animations == null || animations.Length == 0)
            return;

        // Integer Range excludes its maximum, so with three clips the index is 0, 1 or 2.
        int index = UnityEngine.Random.Range(0, animations.Length);

        selected = animations[index];

        if(selected == null)
            return;

        // 애니메이션 재생  시간 다시 계산 필요 
        if(wrapMode == WrapMode.Loop)       // loop는 duration 값 그대로 적용
            Duration = Sequence.Duration - FireTime;
        else
            Duration = (animClip.length / playbackSpeed);
    }

    public override void FireEvent()
    {
        SelectRandomly();
        base.FireEvent();
    }
}

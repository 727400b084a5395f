/*
 * Sets a sequencer's playback rate once at runtime and puts back the earlier rate on stop or undo.
 * The target is the assigned sequence, or this event's own Sequence when none is set.
 */
using System;

using UnityEngine;
using WellFired;
using Object = UnityEngine.Object;

[USequencerFriendlyName("Reset uSequence Playback Rate")]
[USequencerEvent("Sequence/Reset Playback Rate")]
public class USResetPlaybackRateEvent : USEventBase
{
    private bool _fired;
    private float _prevPlaybackRate = 1.0f;

    public USSequencer sequence;
    public float playbackRate = 1.0f;

    public override void FireEvent()
    {
        // _fired blocks repeat fires until undo clears it. Example: if a rate of 1 is changed to
        // 0.5, the value 1 is saved, and a second fire returns here so the saved value stays 1
        // rather than 0.5.
        if ( !Application.isPlaying || _fired )
            return;

        USSequencer seq = (sequence != null) ? sequence : Sequence;

        if(seq)
        {
            _prevPlaybackRate = seq.PlaybackRate;
            seq.SetPlaybackRate(playbackRate);
        }

        _fired = true;
    }

    public override void ProcessEvent( float deltaTime )
    {
    }

    public override void StopEvent()
    {
        UndoEvent();
    }

    public override void UndoEvent()
    {
        if ( !Application.isPlaying )
            return;

        USSequencer seq = (sequence != null) ? sequence : Sequence;

        if ( seq )
        {
            seq.PlaybackRate = _prevPlaybackRate;
        }

        _fired = false;
    }
}

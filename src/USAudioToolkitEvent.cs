/*
 * Sequencer events that forward to the static AudioController to stop, play, pause or unpause
 * audio in the scope chosen by eAudioToolkitType. Each does its work in FireEvent and has an empty
 * ProcessEvent. Only the play event acts on undo, stop or destroy, and only when stopOnExit is
 * set. All of their settings are hidden from the default inspector.
 */
using UnityEngine;
using WellFired;

/// <summary>
/// An empty common base so that the three audio events share one type.
/// </summary>
public abstract class USAudioToolkitBase : USEventBase
{
}

[USequencerFriendlyName("Audio Stop")]
[USequencerEvent("AudioToolkit/Stop")]
public class USAudioToolkitStop : USAudioToolkitBase
{
    [HideInInspector]
    public eAudioToolkitType audioType;

    [HideInInspector]
    public string audioID;

    [HideInInspector]
    public float fadeoutLength;

    public override void FireEvent()
    {
        // Audio stops the single audioID, while Music and All ignore audioID. Every branch passes
        // fadeoutLength.
        switch(audioType)
        {
            case eAudioToolkitType.Audio:
                AudioController.Stop(audioID, fadeoutLength);
                break;

            case eAudioToolkitType.Music:
                AudioController.StopMusic(fadeoutLength);
                break;

            case eAudioToolkitType.All:
                AudioController.StopAll(fadeoutLength);
                break;
        }

    }

    /// <summary>
    /// Empty, together with undo and stop below. Stopping is a one-shot action, and nothing
    /// restarts the sound afterward.
    /// </summary>
    public override void ProcessEvent( float runningTime )
    {
    }

    public override void UndoEvent()
    {
    }

    public override void StopEvent()
    {
    }
}

[USequencerFriendlyName("Audio Play")]
[USequencerEvent("AudioToolkit/Play")]
public class USAudioToolkitPlay : USAudioToolkitBase
{
    [HideInInspector]
    public eAudioToolkitType audioType;

    [HideInInspector]
    public string audioID;

    /// <summary>
    /// When set, FireEvent does nothing if audioID is already playing, so no second instance
    /// starts.
    /// </summary>
    [HideInInspector]
    public bool skipOnPlaying;

    /// <summary>
    /// When set, stop, undo and destruction stop audioID. When clear, the sound keeps playing past
    /// the event.
    /// </summary>
    [HideInInspector]
    public bool stopOnExit;

    [HideInInspector]
    public float volume = 1.0f;

    [HideInInspector]
    public float fadeoutLength = -1;

    public override void FireEvent()
    {
        if (skipOnPlaying && AudioController.IsPlaying(audioID))
            return;

        switch (audioType)
        {
            case eAudioToolkitType.Audio:
                AudioController.Play(audioID, volume, 0.0f, 0.0f);
                break;
            case eAudioToolkitType.Music:
                AudioController.PlayMusic(audioID, volume, 0.0f, 0.0f);
                break;
            // All has no play action and does nothing.
            case eAudioToolkitType.All:
                break;
        }
    }

    public override void PauseEvent()
    {
        base.PauseEvent();
    }

    public override void ResumeEvent()
    {
        base.ResumeEvent();
    }

    public override void UndoEvent()
    {
        // Undo goes through StopEvent, so the same sequence check and stopOnExit rule apply.
        StopEvent();
    }

    public override void StopEvent()
    {
        // Stop requests are ignored while the sequence is both playing and IsLopping, so the sound
        // keeps going while the sequence runs on.
        if (Sequence.IsLopping && Sequence.IsPlaying)
            return;

        StopAudio();
    }

    public override void ProcessEvent( float runningTime )
    {
    }

    /// <summary>
    /// Destruction also stops the sound, so audio flagged stopOnExit does not outlive the event
    /// object.
    /// </summary>
    private void OnDestroy()
    {
        StopAudio();
    }

    private void StopAudio()
    {
        if (stopOnExit)
            AudioController.Stop(audioID, fadeoutLength);
    }
}

[USequencerFriendlyName("Audio Pause")]
[USequencerEvent("AudioToolkit/Pause")]
public class USAudioToolkitPause : USAudioToolkitBase
{
    [HideInInspector]
    public eAudioToolkitType audioType;

    [HideInInspector]
    public string categoryName;

    [HideInInspector]
    public bool pause = false;

    public override void FireEvent()
    {
        // pause selects pausing or unpausing. Both switches cover the same three scopes and pass 0
        // as the second argument.
        if (pause)
        {
            switch (audioType)
            {
                case eAudioToolkitType.Audio:
                    // Audio scope works per category name, not per audio ID.
                    AudioController.PauseCategory(categoryName, 0);
                    break;

                case eAudioToolkitType.Music:
                    AudioController.PauseMusic(0);
                    break;

                case eAudioToolkitType.All:
                    AudioController.PauseAll(0);
                    break;
            }
        }
        else
        {
            switch (audioType)
            {
                case eAudioToolkitType.Audio:
                    AudioController.UnpauseCategory(categoryName, 0);
                    break;

                case eAudioToolkitType.Music:
                    AudioController.UnpauseMusic(0);
                    break;

                case eAudioToolkitType.All:
                    AudioController.UnpauseAll(0);
                    break;
            }
        }
    }

    public override void ProcessEvent( float runningTime )
    {
    }

    public override void UndoEvent()
    {
    }

    public override void StopEvent()
    {
    }
}

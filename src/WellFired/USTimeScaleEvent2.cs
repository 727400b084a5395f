/*
 * Drives TimeEx.sequenceTimeScale from scaleCurve while the event runs. It sets the scale back to
 * 1 on end, stop or undo, and on disable or destroy after a change.
 */
using UnityEngine;
using WellFired;

namespace WellFired {
[USequencerEvent("Custom/Time/Time Scale")]
[USequencerFriendlyName ("Time Scale")]
public class USTimeScaleEvent2 : USEventBase
{
    public static readonly float MinTimeScale = 0;

    /// <summary>
    /// The default curve rises from 0 to 1 over the first unit, holds 1 until 3 and falls back to 0
    /// at 4.
    /// </summary>
    public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1), new Keyframe(3, 1), new Keyframe(4, 0));

    protected float timeScale { get { return TimeEx.sequenceTimeScale; } set { TimeEx.sequenceTimeScale = value; }}
    
    private bool modified = false;
    
    public USTimeScaleEvent2() : base() {
    }

	public override void FireEvent() {
	    ProcessEvent(0);
    }

	public override void ProcessEvent(float deltaTime) {
        // The curve is read at the value passed in, so FireEvent reads it at 0; negative results
        // clamp to 0.
        timeScale = Mathf.Max(0, scaleCurve.Evaluate(deltaTime));
        modified = true;
    }

	public override void EndEvent() {
        ResetTimeScale();
    }
	
	public override void StopEvent() {
        UndoEvent();
	}

	public override void UndoEvent() {
        ResetTimeScale();
	}
	
	private void ResetTimeScale() {
	    timeScale = 1f;
	    modified = false;
    }

    private void Awake() {
		Sequence.UpdateOnFixedUpdate = false;
    }

    private void OnDisable() {
        if (modified) ResetTimeScale();
    }

    private void OnDestroy() {
        if (modified) ResetTimeScale();
    }

    private void OnApplicationQuit() {
        // Clearing the flag keeps OnDisable and OnDestroy from resetting the scale while the
        // application quits.
        modified = false;
    }
}
}

/*
 * Jitters the affected object's position every LateUpdate while the sequence plays, from fire
 * until end, stop or undo. FireEvent records the start position, and Restore puts it back.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Custom/Transform/Shake Position")]
[USequencerFriendlyName("Shake Position")]
public class USShakePositionEvent : USEventBase {
    public Vector3 shakeRange;

    private Vector3 restorePosition;
    private Vector3 lastPosition;

    private bool shaking;

    public USShakePositionEvent() {}

    private Vector3 shakePosition {
        get { return AffectedObject == null ? Vector3.zero : AffectedObject.transform.position; }
        set {
            if (AffectedObject == null) return;
            AffectedObject.transform.position = value;
        }
    }

    private void Shake() {
        // Each axis draws independently within plus or minus its shakeRange component, so a zero
        // component leaves that axis still.
        float shakeX = Random.Range(-shakeRange.x, shakeRange.x);
        float shakeY = Random.Range(-shakeRange.y, shakeRange.y);
        float shakeZ = Random.Range(-shakeRange.z, shakeRange.z);

        // If the position is still what the last shake left, the offset starts from
        // restorePosition, so shakes do not add up. With range (1,0,0), draws of 0.4 then -0.7
        // give x of 0.4 then -0.7. If something else moved the object, the offset is added to
        // where it now is.
        if (lastPosition == shakePosition) shakePosition = restorePosition + new Vector3(shakeX, shakeY, shakeZ);
        else shakePosition += new Vector3(shakeX, shakeY, shakeZ);

        lastPosition = shakePosition;
    }

    private void Restore() {
        if (AffectedObject == null || !shaking) return;

        // The start position is put back only when nothing else has moved the object since the
        // last shake.
        if (lastPosition == shakePosition) shakePosition = restorePosition;
        shaking = false;
    }

    private void LateUpdate() {
        if (!Sequence.IsPlaying || !shaking) return;
        Shake();
    }

    public override void FireEvent() {
        restorePosition = shakePosition;
        lastPosition = shakePosition;
        shaking = true;
    }

    public override void ProcessEvent(float deltaTime) {}

    public override void EndEvent() {
        Restore();
    }

    public override void StopEvent() {
        UndoEvent();
    }

    public override void UndoEvent() {
        Restore();
    }
}

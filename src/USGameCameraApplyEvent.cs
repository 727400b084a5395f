/*
 * Previews a game camera shot in the editor. When the event fires outside play mode, it gives
 * player and target to the GameCamera under the main camera and has it update the transform. It
 * saves the camera pose first, so UndoEvent and StopEvent can put it back.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Camera/Apply Game Camera")]
[USequencerFriendlyName("Apply Game Camera Transform to Main Camera")]
public class USGameCameraApplyEvent : USEventBase
{
    public GameObject player;
    public GameObject target;

    private Vector3 previousPosition;
    private Quaternion previousRotation;

    private GameCamera cam;
    private Transform TM;

    public override void FireEvent() {
        if (Application.isPlaying) return;

        if (Camera.main == null) return;
        if (player == null || target == null) return;

        TM = Camera.main.transform;
        cam = Camera.main.GetComponentInChildren<GameCamera>();

        // The pose is saved before the GameCamera check, so undo restores it even when no
        // GameCamera is found.
        previousPosition = TM.position;
        previousRotation = TM.rotation;

        if (cam == null) return;

        cam.SetPlayer(player);
        cam.SetTarget(target);
        cam.UpdateTransform();
    }

    public override void ProcessEvent(float deltaTime) {
    }

    public override void StopEvent() {
        UndoEvent();
    }

    public override void UndoEvent() {
        // TM stays null until FireEvent gets past its checks, so an undo before any fire changes
        // nothing.
        if (TM == null) return;

        TM.position = previousPosition;
        TM.rotation = previousRotation;
    }
}

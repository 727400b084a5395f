/*
 * An empty action: every lifecycle override does nothing and Finish is never called, so its state
 * stays active until something else leaves it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory(ActionCategory.Tweening)]
public class CustomActionTest : FsmStateAction {
    public override void OnEnter() {
    }
    public override void OnUpdate() {
    }
    public override void OnFixedUpdate() {
    }
    public override void OnLateUpdate() {
    }
    public override void OnExit() {
    }
    /// <summary>
    /// Returning null reports no setup errors.
    /// </summary>
    public override string ErrorCheck() {
        return null;
    }
}

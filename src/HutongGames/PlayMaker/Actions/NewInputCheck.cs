/*
 * Waits for input like InputCheck but sends no success event. It finishes when the player's
 * lastCommand equals commandID, leaving the FSM's FINISHED transition to carry the flow. If
 * failureUse is set, failureEvent is scheduled on entry for failureTimeOutDelay seconds. The
 * action also finishes once that event has been sent.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 플레이어의 특정 커맨드 입력 체크에 사용된다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("플레이어의 특정 커맨드 입력 체크에 사용된다.")]
    public class NewInputCheck : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        public CommandID commandID;

        [Tooltip("특정 커맨드 입력 실패 여부를 체크할 것인지 판단한다.")]
        public FsmBool failureUse = null;

        [Tooltip("특정 커맨드를 입력이 실패했을 때 호출되는 이벤트")]
        public FsmEvent failureEvent = null;

        [HasFloatSlider(0f, 20f)]
        [Tooltip("특정 커맨드를 몇초동안 입력하지 못했을 시 실패 이벤트 발생")]
        public FsmFloat failureTimeOutDelay;

        [Tooltip("Repeat every frame. Rarely needed.")]
        public bool everyFrame;

        private DelayedEvent delayedEvent;

        public override void Reset()
        {
            commandID = CommandID.Invalid;
            failureUse = null;
            failureEvent = null;
            failureTimeOutDelay = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            if (failureUse.Value)
                delayedEvent = Fsm.DelayedEvent(eventTarget, failureEvent, failureTimeOutDelay.Value);
        }

        private void SetChecking(bool isChecking)
        {
            if (MonoSingleton<TutorialManager>.available)
            {
                MonoSingleton<TutorialManager>.instance.isCheckingInput = isChecking;
            }
        }

        public override void OnUpdate()
        {
            if (GameManager.player != null)
            {
                if (GameManager.player.lastCommand == commandID)
                {
                    // Success is checked first, so within one frame it takes priority over the
                    // timeout.
                    Finish();
                    return;
                }
                else if (!everyFrame && failureUse.Value)
                {
                    if (DelayedEvent.WasSent(delayedEvent))
                    {
                        Finish();
                        return;
                    }
                }
            }
        }
    }
}

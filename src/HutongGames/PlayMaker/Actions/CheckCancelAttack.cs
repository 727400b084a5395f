/*
 * Decides once, after a delay, whether the AI agent on the target cancels its current attack. When
 * the time comes, it sends cancelEvent or skipEvent and then finishes. OnEnter finds the agent and
 * sets the deadline. OnUpdate repeats the check every frame until the deadline passes.
 */
namespace HutongGames.PlayMaker.Actions
{
    using UnityEngine;

    [ActionCategory("AI")]
    [Tooltip("공격 취소 가능 상태를 체크합니다.")]
    public class CheckCancelAttack : FsmStateAction
    {
        [RequiredField]
        [Tooltip("AI 대상을 설정합니다. (AiAgent 가 설정된 GameObject)")]
        public FsmOwnerDefault gameObject;
        public FsmFloat chance;

        public FsmEvent cancelEvent;
        public FsmEvent skipEvent;

        public FsmFloat delay;

        /// <summary>
        /// Absolute Time.time deadline. For example, entering at 10.0 with a delay of 0.5 makes the
        /// first decisive check happen at or after 10.5.
        /// </summary>
        private float fireTime;
        private AiAgent agent;

        public override void Reset()
        {
            gameObject = null;
            chance = null;
            cancelEvent = null;
            skipEvent = null;
            delay = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null)
            {
                agent = null;
                return;
            }

            agent = go.GetComponent<AiAgent>();
            if (agent == null)
            {
                return;
            }

            fireTime = Time.time + delay.Value;
            // Checking at once lets a zero delay decide in the same frame the state is entered.
            DoCheck();
        }

        public override void OnUpdate()
        {
            DoCheck();
        }

        private void DoCheck()
        {
            // With no agent, the action finishes without sending either event.
            if (agent == null)
            {
                Finish();
                return;
            }

            if (Time.time < fireTime)
            {
                return;
            }

            FsmEvent evt = skipEvent;
            // cancelEvent is chosen only when both the agent allows cancelling and the roll
            // against chance succeeds. Every other outcome sends skipEvent.
            if (agent.CanCancelAttack() && RandomExtensions.Random01(chance.Value))
            {
                evt = cancelEvent;
            }

            // A null event sends nothing, but the action still finishes.
            if (evt != null)
            {
                Fsm.Event(evt);
            }

            Finish();
        }
    }
}

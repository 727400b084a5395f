/*
 * Copies the agent's cancel time, measured on the Time.time clock, into storeResult once on entry
 * and finishes in the same frame.
 */
namespace HutongGames.PlayMaker.Actions {
    using UnityEngine;

    [ActionCategory("AI")]
    [Tooltip("공격 취소가 가능한 시간값을 가져옵니다. (Time.time 기준)")]
    public class GetCancelTime : FsmStateAction {
        [RequiredFieldAttribute]
        [Tooltip("공격을 취소할 복서의 오브젝트를 지정합니다.")]
        public FsmOwnerDefault gameObject;
        [Tooltip("공격 취소 시작 시간을 저장합니다.")]
        [UIHint(UIHint.Variable)]
        public FsmFloat storeResult;

        readonly float Epsilon = 0.02f;

        public override void Reset() {
            gameObject = null;
            storeResult = null;
        }

        public override void OnEnter() {
            DoGet();
            Finish();
        }

        private void DoGet() {
            // The value is preset to float.MaxValue, so a missing target or agent leaves a time
            // that Time.time never reaches. A comparison against the clock then treats cancelling
            // as never available.
            storeResult.Value = float.MaxValue;

            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null) {
                LogWarning("No Target");
                return;
            }

            var agent = go.GetComponent<AiAgent>();
            if (agent == null) {
                return;
            }

            storeResult.Value = agent.GetCancelTime();
        }
    }
}

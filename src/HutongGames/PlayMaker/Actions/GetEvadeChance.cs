/*
 * Copies the agent's evade chance into storeResult once on entry and finishes in the same frame. A
 * missing target, agent or result variable leaves storeResult unchanged.
 */
namespace HutongGames.PlayMaker.Actions {
    using UnityEngine;

    [ActionCategory("AI")]
    [Tooltip("상대방 공격 타입에 따라 적용할 회피율을 반환합니다.")]
    public class GetEvadeChance : FsmStateAction {
        [RequiredFieldAttribute]
        [Tooltip("AI 대상을 설정합니다. (AiAgent 가 설정된 GameObject)")]
        public FsmOwnerDefault gameObject;
        [Tooltip("회피율을 저장합니다.")]
        [UIHint(UIHint.Variable)]
        public FsmFloat storeResult;

        public override void Reset() {
            gameObject = null;
            storeResult = null;
        }

        public override void OnEnter() {
            DoGet();
            Finish();
        }

        private void DoGet() {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null) {
                return;
            }

            var agent = go.GetComponent<AiAgent>();
            if (agent == null) {
                return;
            }

            // This guard stops the write below when no result variable is assigned.
            if (storeResult == null) {
                return;
            }

            storeResult.Value = agent.GetEvadeChance();
        }
    }
}

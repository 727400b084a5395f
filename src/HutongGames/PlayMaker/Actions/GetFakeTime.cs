/*
 * Picks a random fake-attack time, but only while the agent's target is attacking. The time lies
 * between a minimum and the time left before the target's hit begins. It is stored in storeResult,
 * and the action finishes in the same frame.
 */
namespace HutongGames.PlayMaker.Actions {
	using UnityEngine;

	[ActionCategory("AI")]
	[Tooltip("페이크 공격시 공격을 취소할 시간을 계산합니다.")]
	public class GetFakeTime : FsmStateAction {
		[RequiredFieldAttribute]
		[Tooltip("AI 대상을 설정합니다. (AiAgent 가 설정된 GameObject)")]
		public FsmOwnerDefault gameObject;
		[Tooltip("페이크를 시도할 시간값을 저장합니다.")]
		[UIHint(UIHint.Variable)]
		public FsmFloat storeResult;

		readonly string FakeTimeMinVarName = "FakeTimeMin";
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
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null) {
				return;
			}

			var agent = go.GetComponent<AiAgent>();
			if (agent == null) {
				return;
			}

			if (storeResult == null) {
				return;
			}

			var target = agent.target;
			// If the target is not attacking, storeResult keeps its previous value.
			if (!target.CheckState(BoxerState.Attack)) {
				return;
			}

			// This is the time left before the hit begins, less a 0.02 margin, clamped at zero.
			// For example, hitBeginTime 11.0 at Time.time 10.5 gives 0.48.
			var max = Mathf.Max(0f, target.hitBeginTime - Time.time - Epsilon);
			// The minimum is 0.3, or the global FakeTimeMin float when it is set. It is capped at
			// max so the range never inverts: max 0.48 gives [0.3, 0.48], while max 0.2 gives
			// exactly 0.2.
			var min = GetFakeTimeMin(max);
			var value = Random.Range(min, max);
			storeResult.Value = Mathf.Max(0f, value);
		}

		private float GetFakeTimeMin(float max) {
			float min = 0.3f;

			var fsmVar = FsmVariables.GlobalVariables.FindFsmFloat(FakeTimeMinVarName);
			if (fsmVar != null && !fsmVar.IsNone) {
				min = fsmVar.Value;
			}

			return Mathf.Min(min, max);
		}
	}
}

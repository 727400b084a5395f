/*
 * Stores the agent's delay time for the configured command type, computed from the agent's current
 * boxer state, once on entry and finishes in the same frame. A missing target, agent or result
 * variable leaves storeResult unchanged.
 */
using Marlboro.InGame;
namespace HutongGames.PlayMaker.Actions {
	using UnityEngine;

	[ActionCategory("AI")]
	[Tooltip("AI 행동 딜레이 값을 얻어 옵니다.")]
	public class GetDelayTime : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The game object that owns the behaviour.")]
		public FsmOwnerDefault gameObject;
		[Tooltip("딜레이 시간 계산시 사용할 명령 타입에 대하여 설정합니다.")]
		public BoxerCommandType commandType;
		[Tooltip("딜레이 시간 정보를 저장합니다.")]
		[UIHint(UIHint.Variable)]
		public FsmFloat storeResult;

		public override void Reset() {
			gameObject = null;
			commandType = default(BoxerCommandType);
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

			// The boxer state is read at the moment the state is entered, so the stored delay
			// reflects that moment only.
			var state = agent.GetBoxerState();
			storeResult.Value = agent.GetDelayTime(state, commandType);
		}
	}
}

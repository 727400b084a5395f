namespace HutongGames.PlayMaker.Actions
{
	using UnityEngine;

    [ActionCategory("AI")]
    [Tooltip("특정 AI 가 실행할 명령을 전달합니다.\nInvokeMethod 와 비슷하지만 사용하기 쉽도록 필요한 기능만 제공합니다.")]
    public class InvokeMethodForAi : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The game object that owns the behaviour.")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[UIHint(UIHint.Method)]
		[Tooltip("The name of the method to invoke.")]
		public FsmString methodName;

		[Tooltip("Optional time delay in seconds.")]
		public FsmFloat delay;

		[Tooltip("Stop calling the method when the state is exited.")]
		public FsmBool cancelOnExit;

        /// <summary>
        /// Cached in OnEnter so that OnExit can cancel the reservation on the same agent.
        /// </summary>
        private AiAgent component;

		public override void Reset()
		{
			gameObject = null;
			methodName = string.Empty;
			cancelOnExit = false;
		}

		public override void OnEnter()
		{
			// The reservation is made on entry. The action then finishes at once, but the state
			// stays active, so OnExit still runs later and can cancel the reservation.
			DoInvokeMethod(Fsm.GetOwnerDefaultTarget(gameObject));
			Finish();
		}

		private void DoInvokeMethod(GameObject go)
		{
			if (go == null) { component = null; return; }
			
			component = go.GetComponent<AiAgent>();
			if (component == null) {
				LogWarning("InvokeMethod: " + go.name + " missing behaviour: AiAgent");
				return;
			}

			// The agent receives the method name and the delay and schedules the call itself.
			component.ReserveMethod(methodName.Value, delay.Value);
		}

		public override void OnExit() {
			if (component == null) {
				return;
			}

			// The cancel uses the current methodName value, so it must still match the name that
			// was reserved.
			if (cancelOnExit.Value) {
				component.CancelMethod(methodName.Value);
			}
		}


	}
}

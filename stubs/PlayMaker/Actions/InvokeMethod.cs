// Stand-in for PlayMaker: the built-in action Invoke Method (MonoBehaviour.Invoke of a method of a behaviour of a
// GameObject, the owner by default, after a delay: the call comes from the frame's invokes, not from the state's
// entry; cancelOnExit calls it off when the state is left before), then finishes.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class InvokeMethod : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmString behaviour;
        public FsmString methodName;
        public FsmFloat delay;
        public FsmBool cancelOnExit;

        private MonoBehaviour component;

        public override void Reset()
        {
            gameObject = null;
            behaviour = "";
            methodName = "";
            delay = 0f;
            cancelOnExit = false;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            component = go != null ? go.GetComponent(behaviour.Value) as MonoBehaviour : null;
            if (component != null)
                component.Invoke(methodName.Value, delay.Value);
            Finish();
        }

        public override void OnExit()
        {
            if (component != null && cancelOnExit.Value)
                component.CancelInvoke(methodName.Value);
        }
    }
}

// Stand-in for PlayMaker: the built-in action Float Compare (compares two floats within a tolerance and sends equal,
// lessThan or greaterThan; once, or every frame).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class FloatCompare : FsmStateAction
    {
        public FsmFloat float1;
        public FsmFloat float2;
        public FsmFloat tolerance;
        public FsmEvent equal;
        public FsmEvent lessThan;
        public FsmEvent greaterThan;
        public bool everyFrame;

        public override void Reset()
        {
            float1 = 0f;
            float2 = 0f;
            tolerance = 0f;
            equal = null;
            lessThan = null;
            greaterThan = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            Compare();
            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            Compare();
        }

        private void Compare()
        {
            if (Mathf.Abs(float1.Value - float2.Value) <= tolerance.Value)
                Fsm.Event(equal);
            else if (float1.Value < float2.Value)
                Fsm.Event(lessThan);
            else
                Fsm.Event(greaterThan);
        }
    }
}

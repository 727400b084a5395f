// Stand-in for PlayMaker: the built-in action Random Float (stores a random float between min and max, then finishes).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class RandomFloat : FsmStateAction
    {
        public FsmFloat min;
        public FsmFloat max;
        [UIHint(UIHint.Variable)]
        public FsmFloat storeResult;

        public override void Reset()
        {
            min = 0f;
            max = 1f;
            storeResult = null;
        }

        public override void OnEnter()
        {
            storeResult.Value = Random.Range(min.Value, max.Value);
            Finish();
        }
    }
}

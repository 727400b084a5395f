// Stand-in for PlayMaker: the built-in action Random Wait (waits a random time between min and max seconds of game
// time, or of real time, then finishes and sends finishEvent).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class RandomWait : FsmStateAction
    {
        public FsmFloat min;
        public FsmFloat max;
        public FsmEvent finishEvent;
        public bool realTime;

        private float time;
        private float timer;

        public override void Reset()
        {
            min = 0f;
            max = 1f;
            finishEvent = null;
            realTime = false;
        }

        public override void OnEnter()
        {
            time = Random.Range(min.Value, max.Value);
            timer = 0f;
            if (time <= 0f)
                Done();
        }

        public override void OnUpdate()
        {
            timer += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (timer >= time)
                Done();
        }

        private void Done()
        {
            Finish();
            if (finishEvent != null)
                Fsm.Event(finishEvent);
        }
    }
}

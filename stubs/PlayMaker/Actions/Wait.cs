// Stand-in for PlayMaker: the built-in action Wait (waits so many seconds of game time, or of real time, then
// finishes and sends finishEvent).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class Wait : FsmStateAction
    {
        public FsmFloat time;
        public FsmEvent finishEvent;
        public bool realTime;

        private float timer;

        public override void Reset()
        {
            time = 1f;
            finishEvent = null;
            realTime = false;
        }

        public override void OnEnter()
        {
            timer = 0f;
            if (time.Value <= 0f)
                Done();
        }

        public override void OnUpdate()
        {
            timer += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (timer >= time.Value)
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

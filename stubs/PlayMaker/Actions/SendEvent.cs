// Stand-in for PlayMaker: the built-in action Send Event (sends an event to this state machine or to the target's,
// at once or after a delay; every frame if asked).
namespace HutongGames.PlayMaker.Actions
{
    public class SendEvent : FsmStateAction
    {
        public FsmEventTarget eventTarget;
        public FsmEvent sendEvent;
        public FsmFloat delay;
        public bool everyFrame;

        private DelayedEvent delayedEvent;

        public override void Reset()
        {
            eventTarget = null;
            sendEvent = null;
            delay = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            if (delay.Value < 0.001f)
            {
                Fsm.Event(eventTarget, sendEvent);
                if (!everyFrame)
                    Finish();
            }
            else
            {
                delayedEvent = Fsm.DelayedEvent(eventTarget, sendEvent, delay.Value);
            }
        }

        public override void OnUpdate()
        {
            if (!everyFrame)
            {
                if (DelayedEvent.WasSent(delayedEvent))
                    Finish();
                return;
            }
            Fsm.Event(eventTarget, sendEvent);
        }
    }
}

// Stand-in for PlayMaker: HutongGames.PlayMaker.DelayedEvent (an event a state machine sends after a delay; WasSent
// tells whether it has gone).
namespace HutongGames.PlayMaker
{
    public class DelayedEvent
    {
        private readonly Fsm fsm;
        private readonly FsmEventTarget eventTarget;
        private readonly FsmEvent fsmEvent;
        private readonly float delay;
        private float timer;
        private bool eventFired;

        public DelayedEvent(Fsm fsm, FsmEventTarget eventTarget, FsmEvent fsmEvent, float delay)
        {
            this.fsm = fsm;
            this.eventTarget = eventTarget;
            this.fsmEvent = fsmEvent;
            this.delay = delay;
        }

        internal bool Sent
        {
            get { return eventFired; }
        }

        internal void Update(float deltaTime)
        {
            if (eventFired)
                return;
            timer += deltaTime;
            if (timer < delay)
                return;
            eventFired = true;
            fsm.Event(eventTarget, fsmEvent);
        }

        // A null delayed event counts as sent, as PlayMaker has it.
        public static bool WasSent(DelayedEvent delayedEvent)
        {
            return delayedEvent == null || delayedEvent.eventFired;
        }
    }
}

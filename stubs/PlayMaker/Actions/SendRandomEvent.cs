// Stand-in for PlayMaker: the built-in action Send Random Event (sends one of its events, drawn by the events'
// weights, to this state machine, at once or after a delay).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class SendRandomEvent : FsmStateAction
    {
        public FsmEvent[] events;
        public FsmFloat[] weights;
        public FsmFloat delay;

        private DelayedEvent delayedEvent;

        public override void Reset()
        {
            events = new FsmEvent[0];
            weights = new FsmFloat[0];
            delay = null;
        }

        public override void OnEnter()
        {
            FsmEvent chosen = Draw();
            if (chosen == null)
            {
                Finish();
                return;
            }
            if (delay == null || delay.Value < 0.001f)
            {
                Fsm.Event(chosen);
                Finish();
            }
            else
            {
                delayedEvent = Fsm.DelayedEvent(null, chosen, delay.Value);
            }
        }

        public override void OnUpdate()
        {
            if (DelayedEvent.WasSent(delayedEvent))
                Finish();
        }

        private FsmEvent Draw()
        {
            float total = 0f;
            for (int i = 0; i < events.Length && i < weights.Length; i++)
                total += Mathf.Max(0f, weights[i].Value);
            if (total <= 0f)
                return null;
            float draw = Random.Range(0f, total);
            for (int i = 0; i < events.Length && i < weights.Length; i++)
            {
                draw -= Mathf.Max(0f, weights[i].Value);
                if (draw < 0f)
                    return events[i];
            }
            return events[events.Length - 1];
        }
    }
}

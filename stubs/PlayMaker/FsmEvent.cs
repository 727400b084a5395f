// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmEvent (an event by name that moves a state machine along a
// transition; FINISHED is sent when every action of a state has finished).
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();
        private static FsmEvent finished;

        private readonly string name;

        public FsmEvent(string name)
        {
            this.name = name ?? "";
        }

        internal string Name
        {
            get { return name; }
        }

        internal static FsmEvent Finished
        {
            get
            {
                if (finished == null)
                    finished = GetFsmEvent("FINISHED");
                return finished;
            }
        }

        // The one event of that name (made on first use), as every state machine shares its events by name.
        internal static FsmEvent GetFsmEvent(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
                return null;
            lock (events)
            {
                FsmEvent found;
                if (!events.TryGetValue(eventName, out found))
                {
                    found = new FsmEvent(eventName);
                    events.Add(eventName, found);
                }
                return found;
            }
        }
    }
}

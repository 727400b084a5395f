// Stand-in for WellFired uSequencer: WellFired.USequencerEventAttribute (the menu path an event class is listed
// under in the timeline editor).
using System;

namespace WellFired
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class USequencerEventAttribute : Attribute
    {
        private readonly string eventPath;

        public USequencerEventAttribute(string eventPath)
        {
            this.eventPath = eventPath;
        }
    }
}

// Stand-in for WellFired uSequencer: WellFired.USequencerFriendlyNameAttribute (the name an event class is shown
// with in the timeline editor).
using System;

namespace WellFired
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class USequencerFriendlyNameAttribute : Attribute
    {
        private readonly string friendlyName;

        public USequencerFriendlyNameAttribute(string friendlyName)
        {
            this.friendlyName = friendlyName;
        }
    }
}

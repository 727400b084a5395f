// Stand-in for WellFired uSequencer: WellFired.USequencerEventHideDurationAttribute (the timeline editor shows the event
// as an instant; it fires and has no duration).
using System;

namespace WellFired
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class USequencerEventHideDurationAttribute : Attribute
    {
    }
}

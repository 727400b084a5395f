// Stand-in for the Adjust SDK: com.adjust.sdk.Adjust (starts with a config and keeps every tracked event, writing
// it to the player log; an event tracked before start is kept too, as the SDK queues it).
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public static class Adjust
    {
        private static readonly List<AdjustEvent> events = new List<AdjustEvent>();

        public static AdjustConfig Config { get; private set; }

        // The events tracked so far, oldest first.
        public static IList<AdjustEvent> Events
        {
            get { return events.AsReadOnly(); }
        }

        public static void start(AdjustConfig adjustConfig)
        {
            Config = adjustConfig;
            if (adjustConfig != null && adjustConfig.LogLevel != AdjustLogLevel.Suppress)
                Debug.Log("Adjust started: " + adjustConfig.Environment);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (adjustEvent == null)
                return;
            events.Add(adjustEvent);
            if (Config == null || Config.LogLevel != AdjustLogLevel.Suppress)
                Debug.Log("Adjust event: " + adjustEvent);
        }
    }
}

// Stand-in for Fabric's Crashlytics: Fabric.Crashlytics.Crashlytics (keeps each custom exception recorded, and
// writes it to the player log).
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        private static readonly List<string> recorded = new List<string>();

        // The custom exceptions recorded so far, oldest first: "name: reason".
        public static IList<string> Recorded
        {
            get { return recorded.AsReadOnly(); }
        }

        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            string entry = name + ": " + reason;
            recorded.Add(entry);
            Debug.Log("Crashlytics exception: " + entry + (string.IsNullOrEmpty(stackTraceString) ? "" : "\n" + stackTraceString));
        }
    }
}

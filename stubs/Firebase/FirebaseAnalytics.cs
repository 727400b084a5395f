// Stand-in for the Firebase SDK: Firebase.Analytics.FirebaseAnalytics (keeps every event logged, with its
// parameters, and writes it to the player log).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string UserPropertySignUpMethod = "sign_up_method";

        private static readonly List<KeyValuePair<string, Parameter[]>> events = new List<KeyValuePair<string, Parameter[]>>();

        // The events logged so far, oldest first: name and parameters.
        public static IList<KeyValuePair<string, Parameter[]>> Events
        {
            get
            {
                lock (events)
                    return events.ToList();
            }
        }

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Parameter[] kept = parameters ?? new Parameter[0];
            lock (events)
                events.Add(new KeyValuePair<string, Parameter[]>(name, kept));
            Debug.Log("Firebase event: " + name + " {" + string.Join(", ", kept.Select(p => p.ToString())) + "}");
        }
    }
}

// Stand-in for the Facebook SDK: Facebook.Unity.FB (initializes at once and keeps every app event; the sign-in shows
// the SDK's dialog on the screen, where the player signs in as a Facebook user or cancels (FacebookLoginDialog);
// nothing signs in by itself. There is no Graph server here, so Graph calls and app requests answer with the SDK's
// not-signed-in error).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private const string NoSession = "An active access token must be used to query information about the current user.";

        private static readonly List<AppEvent> appEvents = new List<AppEvent>();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        // The app events logged so far, oldest first.
        public static IList<AppEvent> AppEvents
        {
            get { return appEvents.AsReadOnly(); }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        // The SDK's sign-in: its dialog asks the player, and callback gets the token or the cancel.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            FacebookLoginDialog.Show(callback);
        }

        public static void ActivateApp()
        {
            LogAppEvent("fb_mobile_activate_app", null, null);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Dictionary<string, object> all = parameters != null ? new Dictionary<string, object>(parameters) : new Dictionary<string, object>();
            all[AppEventParameterName.Currency] = currency ?? "USD";
            LogAppEvent("fb_mobile_purchase", logPurchase, all);
        }

        private static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            AppEvent e = new AppEvent(logEvent, valueToSum, parameters);
            appEvents.Add(e);
            Debug.Log("Facebook app event: " + e);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
                callback(new FacebookResult(NoSession));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null)
                callback(new FacebookResult(NoSession));
        }
    }
}

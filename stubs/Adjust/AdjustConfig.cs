// Stand-in for the Adjust SDK: com.adjust.sdk.AdjustConfig (the settings Adjust.start takes; kept as set).
namespace com.adjust.sdk
{
    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            AppToken = appToken;
            Environment = environment;
        }

        public string AppToken { get; private set; }
        public AdjustEnvironment Environment { get; private set; }
        public AdjustLogLevel LogLevel { get; private set; } = AdjustLogLevel.Info;
        public bool SendInBackground { get; private set; }
        public bool EventBufferingEnabled { get; private set; }
        public bool LaunchDeferredDeeplink { get; private set; } = true;
        public long? SecretId { get; private set; }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            LogLevel = logLevel;
        }

        public void setSendInBackground(bool sendInBackground)
        {
            SendInBackground = sendInBackground;
        }

        public void setEventBufferingEnabled(bool eventBufferingEnabled)
        {
            EventBufferingEnabled = eventBufferingEnabled;
        }

        public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink)
        {
            LaunchDeferredDeeplink = launchDeferredDeeplink;
        }

        // The app secret signs the SDK's requests; the stand-in sends none, so it keeps only the secret's id.
        public void setAppSecret(long secretId, long info1, long info2, long info3, long info4)
        {
            SecretId = secretId;
        }
    }
}

// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: GoogleMobileAds.Api.MobileAds (initialization with the
// app id, kept as given).
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string AppId { get; private set; }

        public static bool Initialized { get; private set; }

        public static void Initialize(string appId)
        {
            AppId = appId;
            Initialized = true;
            UnityEngine.Debug.Log("MobileAds initialized: " + appId);
        }
    }
}

// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: GoogleMobileAds.Api.AdFailedToLoadEventArgs (why an ad
// could not be loaded).
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}

// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: GoogleMobileAds.Api.Reward (what a watched rewarded video
// grants: a type and an amount).
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}

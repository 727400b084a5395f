// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: GoogleMobileAds.Api.RewardBasedVideoAd (the rewarded video
// ad). There is no ad network: a load for a named ad unit succeeds at once, and Show reports the video opened,
// started, watched to the end (the reward) and closed, in the SDK's order, so every reward path runs. A load
// without an ad unit id fails, as the SDK's does. Each shown ad is kept and written to the player log.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        private readonly List<string> shown = new List<string>();
        private string loadedAdUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                    instance = new RewardBasedVideoAd();
                return instance;
            }
        }

        // The ad units shown so far, oldest first.
        public IList<string> Shown
        {
            get { return shown.AsReadOnly(); }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (request == null || string.IsNullOrEmpty(adUnitId))
            {
                loadedAdUnitId = null;
                if (OnAdFailedToLoad != null)
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Invalid request: no ad unit id" });
                return;
            }

            loadedAdUnitId = adUnitId;
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loadedAdUnitId != null;
        }

        public void Show()
        {
            if (loadedAdUnitId == null)
                return;

            string adUnitId = loadedAdUnitId;
            loadedAdUnitId = null;
            shown.Add(adUnitId);
            UnityEngine.Debug.Log("Rewarded video shown: " + adUnitId);

            if (OnAdOpening != null)
                OnAdOpening(this, EventArgs.Empty);
            if (OnAdStarted != null)
                OnAdStarted(this, EventArgs.Empty);
            if (OnAdRewarded != null)
                OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }
    }
}

/*
 * The rewarded video ads and the player's ad units. The server keeps, per ad unit, how many views are
 * left and when the next may be watched (AD_INFO_LIST, in the game data and in the answer of every
 * request sent with an AD_ID); Refresh takes them in. The video itself comes from the ad network:
 * LoadVideo asks it for one, Loaded says one is ready, Show plays it and reports whether it was watched
 * to the end (rewarded).
 * Most features show the video first and send their request after the reward (UIAdButton). The
 * fight's ads go the other way: the request is sent at once, the unit's group is armed when the
 * answer counts the view, and the video owed is shown when the fight ends (GameManager.ShowAd), which
 * then clears the group with Reset.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using Marlboro;
using Marlboro.Advertisement;
using Marlboro.Xml;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using Champion.Util;

namespace Champion.Advertisement
{
	public class AdManager : MonoSingleton<AdManager>
	{
		private const string AdInfoListKey = "AD_INFO_LIST";

		private Dictionary<int, AdUnit> units = new Dictionary<int, AdUnit>();

		/// <summary>
		/// The groups whose video is owed: a unit of the group was used and its video not shown yet.
		/// </summary>
		private HashSet<Group> armedGroups = new HashSet<Group>();

		private bool networkStarted = false;
		private bool loading = false;
		private bool showing = false;
		private bool rewarded = false;
		private Action<bool> showCallback = null;

		/// <summary>
		/// Raised when a load ends: true when a video is ready.
		/// </summary>
		public event Action<bool> onLoad;

		/// <summary>
		/// The feature whose ad button was shown last; it names the views in the log.
		/// </summary>
		public string curAdName = string.Empty;

		public override bool destroyOnLoad
		{
			get { return false; }
		}

		/// <summary>
		/// Ads are on for this player: the network is started and the server gave the player ad units.
		/// </summary>
		public bool Active
		{
			get { return networkStarted && units.Count > 0; }
		}

		/// <summary>
		/// A video is ready to be shown.
		/// </summary>
		public bool Loaded
		{
			get { return networkStarted && RewardBasedVideoAd.Instance.IsLoaded(); }
		}

		public override void Init(Intent it)
		{
			units.Clear();
			armedGroups.Clear();

			if (it != null && it.Contains(AdInfoListKey))
			{
				ApplyUnits(it[AdInfoListKey] as JsonData, false);
			}

			StartNetwork();
			LoadVideo();
		}

		public override void OnReset()
		{
			units.Clear();
			armedGroups.Clear();
			showCallback = null;
			showing = false;
			rewarded = false;
			curAdName = string.Empty;
		}

		/// <summary>
		/// Takes in the ad units of an answer (AD_INFO_LIST). A unit whose use count went up was just
		/// used; if it belongs to a group, its video is owed and the group is armed.
		/// </summary>
		public void Refresh(JsonData ack)
		{
			if (ack == null || ack.ContainsKey(AdInfoListKey) == false)
			{
				return;
			}

			ApplyUnits(ack[AdInfoListKey], true);
		}

		public AdUnit Get(int adId)
		{
			AdUnit unit = null;
			units.TryGetValue(adId, out unit);
			return unit;
		}

		/// <summary>
		/// The unit may be used now: ads are on, the unit has views left and its cool-down is over.
		/// </summary>
		public bool IsReady(int adId)
		{
			if (Active == false)
			{
				return false;
			}

			// Some views are left and the cool-down since the last view is over.
			AdUnit unit = Get(adId);
			return unit != null && unit.RemainCount > 0 && CommonUtil.UTCNow >= unit.NextTime;
		}

		/// <summary>
		/// A video of the group is owed.
		/// </summary>
		public bool IsActive(Group group)
		{
			return armedGroups.Contains(group);
		}

		/// <summary>
		/// Clears what the group owes.
		/// </summary>
		public void Reset(Group group)
		{
			armedGroups.Remove(group);
		}

		/// <summary>
		/// Asks the network for a video, unless one is ready or on its way. onLoad reports the end.
		/// </summary>
		public void LoadVideo()
		{
			StartNetwork();

			if (loading || RewardBasedVideoAd.Instance.IsLoaded())
			{
				return;
			}

			loading = true;
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_LOAD_REQUEST, curAdName);

			AdRequest request = new AdRequest.Builder().Build();
			RewardBasedVideoAd.Instance.LoadAd(request, Configuration.Instance.AdMob.RewardedVideoUnitId);
		}

		/// <summary>
		/// Plays the ready video; callback gets true when it was watched to the end. With no video
		/// ready, or another still playing, it gets false at once.
		/// </summary>
		public void Show(Action<bool> callback)
		{
			if (showing || Loaded == false)
			{
				if (callback != null)
				{
					callback(false);
				}
				return;
			}

			showing = true;
			rewarded = false;
			showCallback = callback;
			RewardBasedVideoAd.Instance.Show();
		}

		private void ApplyUnits(JsonData list, bool armUsed)
		{
			if (list == null || list.IsArray == false)
			{
				return;
			}

			List<AdUnit> received = list.ParseArray<AdUnit>();
			for (int i = 0; i < received.Count; ++i)
			{
				AdUnit unit = received[i];
				AdUnit previous = null;
				units.TryGetValue(unit.ID, out previous);

				if (armUsed && previous != null && unit.UseCount > previous.UseCount)
				{
					AdUnitData data = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get(unit.ID);
					if (data != null && data.Group != Group.None)
					{
						armedGroups.Add(data.Group);
					}
				}

				units[unit.ID] = unit;
			}
		}

		private void StartNetwork()
		{
			if (networkStarted)
			{
				return;
			}

			networkStarted = true;
			MobileAds.Initialize(Configuration.Instance.AdMob.AppId);

			RewardBasedVideoAd video = RewardBasedVideoAd.Instance;
			video.OnAdLoaded += OnAdLoaded;
			video.OnAdFailedToLoad += OnAdFailedToLoad;
			video.OnAdStarted += OnAdStarted;
			video.OnAdRewarded += OnAdRewarded;
			video.OnAdClosed += OnAdClosed;
		}

		private void OnAdLoaded(object sender, EventArgs args)
		{
			loading = false;
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_LOAD_SUCCESS, curAdName);

			if (onLoad != null)
			{
				onLoad(true);
			}
		}

		private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			loading = false;
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_LOAD_FAIL, curAdName, args != null ? args.Message : string.Empty);

			if (onLoad != null)
			{
				onLoad(false);
			}
		}

		private void OnAdStarted(object sender, EventArgs args)
		{
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_VIDEO_START, curAdName);
		}

		private void OnAdRewarded(object sender, Reward reward)
		{
			rewarded = true;
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_VIDEO_REWARD, curAdName);
		}

		private void OnAdClosed(object sender, EventArgs args)
		{
			if (rewarded == false)
			{
				LogManager.instance.UserAction(LogBase.ActionName.ADMOB_VIDEO_LEFT, curAdName);
			}

			Action<bool> callback = showCallback;
			bool watched = rewarded;

			showing = false;
			rewarded = false;
			showCallback = null;

			// The next video is asked for at once, so the next button finds it ready.
			LoadVideo();

			if (callback != null)
			{
				callback(watched);
			}
		}
	}
}

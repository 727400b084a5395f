/*
 * Hosts the social screen's tabs and fetches all friend data when the panel opens. OnEnter
 * publishes the panel as a static instance, restores a previous Facebook sign-in when possible,
 * and then sends one friend request whose response fills the game friends tab, the social friends
 * tab and the shared socialStatus. Child tabs reach the panel through that instance to send gifts
 * and to read or replace socialStatus, so it is only valid between OnEnter and OnExit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Champion;
using Marlboro.GameAuth;
using Champion.SocialPlatforms;
using Champion.SceneManagement;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.Rewards;
using Marlboro.UserData;
using Marlboro.Xml;
using Marlboro.StringTable;
using Champion.UI;
using Marlboro.Social;

public class UISocialPanel : UIPanelActivity
{
	private static UISocialPanel _instance;
	public static UISocialPanel instance { get { return _instance; } }

	[SerializeField] private UITabPanelActivity tabPanelActivity;
	[SerializeField] private UISocialFriendsTab socialFriendsTab;
	[SerializeField] private UISocialGameFriendsTab gameFriendsTab;

	/// <summary>
	/// Holds the gift and removal counters plus the next reset time. It is replaced whenever a
	/// server response carries a new status, and SendGift and the game friends tab read it before
	/// each request.
	/// </summary>
	[HideInInspector] public SocialStatus socialStatus;
	[SerializeField] private GameObject blur;	// 열었다 닫으면 자동으로 계산 될 수 있도록

	public bool IsGameFriend(long memberIdx)
	{
		return gameFriendsTab.IsGameFriend(memberIdx);
	}

	public void SendGift(bool isSocialFriend, FriendListItem selected, Action<SocialTimeList> onTimeList)
	{
		// Sending is allowed while the gift count is under the limit or once the reset time has
		// passed; otherwise the time left until reset is shown and no server call is made.
		if (socialStatus.cur_gift_count < Constants.instance.GetSocialGiftSendLimit() || MaldivesEvent.Instance.IsExpired(socialStatus.next_init_time))
		{
			SocialService.SendGift(isSocialFriend, selected, (MaldivesResult result, SocialTimeList timeInfo, SocialStatus socialStatus, PlayerWealth wealth) =>
			{
				if (result.isSuccess)
				{
					if (timeInfo != null && onTimeList != null)
					{
						onTimeList(timeInfo);
					}
					if (socialStatus != null)
					{
						// The lambda parameter shadows the field, hence this.socialStatus.
						this.socialStatus = socialStatus;
					}
					if (wealth != null)
					{
						// The reward is the server's coin total minus the local one, so it must be
						// taken before InitPlayerWealth overwrites the local value: 500 local and
						// 520 from the server gives 20.
						RewardItem reward = new RewardItem("B", 0, wealth.SCoin - PCDataManager.instance.SCoin);
						PCDataManager.instance.InitPlayerWealth(wealth);
						ToastCommonRewardIcon toast = ToastCommonRewardIcon.Create(new List<RewardItem>() { reward });
						toast.ShowCommonRewardIcon();
					}
				}
				else if (result.errorCode == 3100)
				{
					// Uses the stored status, not the response, to show the time left until reset.
					TimeSpan remainTime = this.socialStatus.next_init_time - CommonUtil.UTCNow;
					UIPopupUtil.ShowCommonPopup(
						BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftRemainTime_Title"),
						BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_Popup_GiftRemainTime", remainTime.ToString(2), Constants.instance.GetSocialGiftSendLimit()),
						true,
						() => { });
				}
				else if (result.errorCode == 3104)
				{
					UIPopupUtil.ShowCommonPopup(
						BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint_Title"),
						BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint"),
						true,
						() => { });
				}
				else
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
				}
			});
		}
		else
		{
			TimeSpan remainTime = socialStatus.next_init_time - CommonUtil.UTCNow;
			UIPopupUtil.ShowCommonPopup(
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftRemainTime_Title"),
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_Popup_GiftRemainTime", remainTime.ToString(2), Constants.instance.GetSocialGiftSendLimit()),
				true,
				() => { });
		}
	}

	private void RequestEnterFriend()
	{
		SocialService.EnterFriend((MaldivesResult result, bool isSocialSync, SocialStatus socialStatus, List<GameFriendInfo> gameFriendList, List<SocialFriendInfo> socialFriendList, List<SocialTimeList> timeList) =>
		{
			if (result.isSuccess)
			{
				if (socialStatus != null)
				{
					this.socialStatus = socialStatus;
				}
				if (gameFriendList != null)
				{
					// The game friend list is set before the time list so that SetTimeList has
					// friends to build timers for.
					gameFriendsTab.SetFriendList(gameFriendList);
				}
				// When a social sync is flagged, the social tab resyncs on its own, and the
				// server's social list and times are not passed to it.
				if (isSocialSync)
				{
					socialFriendsTab.OnFacebookFriendSync();
				}
				if (isSocialSync == false && socialFriendList != null)
				{
					socialFriendsTab.SetFriendList(socialFriendList, false);
				}
				if (timeList != null)
				{
					gameFriendsTab.SetTimeList(timeList);
					if (isSocialSync == false)
					{
						socialFriendsTab.SetTimeList(timeList);
					}
				}
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}

	public void OnFriendsTab()
	{
		if (tabPanelActivity == null) return;
		tabPanelActivity.SetTab(0);
	}

	public void OnGameFriendsTab()
	{
		if (tabPanelActivity == null) return;
		tabPanelActivity.SetTab(1);
	}

	public void OnFindFriendsTab()
	{
		if (tabPanelActivity == null) return;
		tabPanelActivity.SetTab(2);
	}

	public void OnInboxTab()
	{
		if (tabPanelActivity == null) return;
		tabPanelActivity.SetTab(3);
	}

	private void SocialLoginProcess()
	{
		ISocialPlatform platform = CustomSocial.Get(PlatformType.FACEBOOK);
		// Silent sign-in is tried only when not signed in and a previous login exists. Every path
		// ends in RequestEnterFriend, and a failed sign-in signs out first so friend data still
		// loads without the platform.
		if (platform.authenticated == false && Champion.SocialPlatforms.Facebook.HasLoginHistory())
		{
			platform.Authenticate((bool success, string error) =>
			{
				if (success)
				{
					Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook(() =>
					{
						RequestEnterFriend();
					});
				}
				else
				{
					platform.SignOut();
					RequestEnterFriend();
				}
			});
		}
		else
		{
			RequestEnterFriend();
		}
	}

	public override void OnEnter()
	{
		GameManager.instance.onSceneChangeEnd += RefreshBlur;
		// The instance is set before the friend request starts so its callbacks and the tabs can
		// reach the panel.
		_instance = this;
		SocialLoginProcess();
		base.OnEnter();
		OnGameFriendsTab();
	}

	public override void OnExit()
	{
		// Removes the handler added in OnEnter so repeated visits don't stack subscriptions.
		GameManager.instance.onSceneChangeEnd -= RefreshBlur;
		_instance = null;
		base.OnExit();
	}

	private void RefreshBlur(GameSceneData scene)
	{
		// Only reacts when the finished scene change targets this panel's GameObject name.
		if (scene.panelName == gameObject.name)
		{
			blur.SetActive(false);
			blur.SetActive(true);
		}
	}
}

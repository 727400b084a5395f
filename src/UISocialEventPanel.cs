/*
 * Invite tab that lists platform channel friends who are not already playing and shows reward
 * milestones for the player's invite count. It builds its content only when the invite reward
 * table has exactly five entries; otherwise every reward slot is hidden. Slot i shows table entry
 * i+1, and the last entry's required count is the cap above which new invites no longer trigger
 * reward checks. After a successful invite the count label is refreshed; at or below the cap, the
 * reward for the new count is looked up, the marks are updated and a reward popup is shown.
 */
using System;
using System.Collections.Generic;
using Marlboro;
using Marlboro.Friend;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;
using Champion.UI;
using MaldivesUnity.Channel;

public class UISocialEventPanel : UITabActivity 
{
	[Serializable] protected class RewardInfos
	{
		[SerializeField] private GameObject _self;
		[SerializeField] private UILabel _rewardNeed;
		[SerializeField] private UITexture _rewardTexture;
		[SerializeField] private UILabel _rewardAmount;
		[SerializeField] private GameObject _rewardMark;

		public FriendInviteData _reward;

		/// <summary>
		/// Without reward items, the amount and mark are hidden and the method returns before the
		/// mark is updated.
		/// </summary>
		public void SetInfo(FriendInviteData reward)
		{
			_reward = reward;
			_rewardNeed.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_InviteRewardGuide_NeedsCount",reward.InviteReachingPoint);
			if (reward.Rewards == null || reward.Rewards.Count == 0)
			{
				_rewardAmount.gameObject.SetActive(false);
				_rewardMark.SetActive(false);
				return;
			}
			RewardItem item = reward.Rewards[0];
			_rewardTexture.Set(item);
			_rewardAmount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteRewardDesc_Color", MarlboroExtension.GetRewardText(item.ID, item.TYPE, item.VALUE, null, false));
			
			UpdateRewardMark();
		}
		public void UpdateRewardMark()
		{
			// The milestone counts as reached once the invite count meets the required count: with
			// 10 required, 10 invites show the mark and hide the requirement text.
			var receive = PCDataManager.instance.inviteCount >= _reward.InviteReachingPoint;
			_rewardMark.SetActive(receive);
			_rewardNeed.gameObject.SetActive(!receive);
		}

		public void DisableReward()
		{
			// Hides the whole slot when it has a root object, otherwise only the icon's parent.
			if (_self != null)
			{
				_self.SetActive(false);
				return;
			}
			if (_rewardTexture != null)
			{ 
				_rewardTexture.transform.parent.gameObject.SetActive(false);
			}
		}

	}

	[SerializeField] private RewardInfos[] rewardInfos;
	[SerializeField] private UIRecyclingScrollView scrollview;
	[SerializeField] private GameObject _noFriendObject;
	[SerializeField] private UILabel count;
	private List<ChannelUserData> cachedFriendList;

	private int inviteCount;
	private int MaxInviteCount;

	private const int LimitCreateOnce = 20;
	private bool isCreatedList = false;

	public override void OnEnterPanel()
	{
		// The list is built once per panel life, but isCreatedList is only set for a non-empty
		// list, so an empty result is rebuilt on each entry.
		if (isCreatedList)
			return;
		
		var rewards = MaldivesUnity.MaldivesFriend.InviteRewards;
		if (rewards == null)
		{
			DisableRewards();
			return;
		}
		if (rewards.Count != 5)
		{
			DisableRewards();
			return;
		}

		cachedFriendList = new List<ChannelUserData>();
		foreach (var uid in MaldivesUnity.MaldivesChannelManager.curChannel.channelData.friendList.Values)
		{
			if (MaldivesUnity.MaldivesFriend.IsPlaying(uid.uid))
				continue;
			
			cachedFriendList.Add(uid);
		}

		_noFriendObject.SetActive(cachedFriendList.Count == 0);

	
		inviteCount = PCDataManager.instance.inviteCount;
		// With five rewards, the fifth entry's required count becomes the cap.
		MaxInviteCount = rewards.Count > 0 ? rewards[rewards.Count - 1].InviteReachingPoint : 0;

		count.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_InviteNumberCountColor", inviteCount);

		CreateListItem(cachedFriendList);
		for (int i = 0; i < rewardInfos.Length; i++)
		{
			// Uses table entries 1 to 4, so rewardInfos can hold at most four slots.
			rewardInfos[i].SetInfo(rewards[i + 1]);
		}
	}

	public override void OnLeavePanel()
	{
	}

	public override void OnClose()
	{
	}

	private void CreateListItem(List<ChannelUserData> friendList)
	{
		scrollview.Initialization(friendList.Count, (UIRecyclingListItem item, int index) =>
		{
			if (item != null && item.target != null)
			{
				UISocialInviteListItem accountItem = item.target.GetComponent<UISocialInviteListItem>();
				if (accountItem != null)
				{
					// Reads the cached list, which is the same list passed in here.
					accountItem.Init(gameObject, cachedFriendList[index], scrollview);
				}
			}
		});

		if (friendList.Count > 0)
		{
			isCreatedList = true;
		}
	}

	private void DisableRewards()
	{
		for (int i = 0; i < rewardInfos.Length; i++)
		{
			if (rewardInfos != null)
			{
				rewardInfos[i].DisableReward();
			}
		}
	}

	private void OnInviteSuccess()
	{
		inviteCount = PCDataManager.instance.inviteCount;

		count.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_InviteNumberCountColor", inviteCount);

		// Past the last milestone no reward can apply: with a cap of 30, the 31st invite only
		// updates the label.
		if (inviteCount > MaxInviteCount)
			return;
		
		CheckRewards();
	}


	private void CheckRewards()
	{
		var reward = MaldivesUnity.MaldivesFriend.FindInviteReward(inviteCount);
		
		if (reward == null)
		{
			// When no reward is found for the new count, the achievement toast is tried instead,
			// and the marks are left as they were.
			UIPopupShortcut.TryAchievementToastPopup();
			return;
		}

		for (int i = 0; i < rewardInfos.Length; i++)
		{
			rewardInfos[i].UpdateRewardMark();
		}
		
		UIPopupUtil.ShowRewardPopup(reward, true);
	}
}

/*
 * Shows the player's in-game friends in a recycling list with per-friend gift and match cooldowns,
 * and handles gifting, profile visits and removals from each row. The parent panel pushes data in
 * with SetFriendList and then SetTimeList, in that order, because the timer maps are built from
 * friendList; AddFriend is called by the inbox tab. Gifting and removal go through the panel
 * singleton and its shared socialStatus, whose counters gate both actions. Every change to the
 * list ends in UpdateFriendList, which rebuilds the scroll view and the count labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.Xml;
using Marlboro.StringTable;
using Champion.UI;
using Marlboro.Social;

public class UISocialGameFriendsTab : UITabActivity
{
	[SerializeField] private UIRecyclingScrollView scrollView;
	[SerializeField] private UILabel friendCountLabel;
	[SerializeField] private UILabel friendLimitLabel;
	[SerializeField] private GameObject list;
	[SerializeField] private GameObject noEntry;

	/// <summary>
	/// Holds the caller's list instance, not a copy, so AddFriend and removals change that same
	/// list; it stays null until the panel's friend request returns.
	/// </summary>
	private List<GameFriendInfo> friendList;
	/// <summary>
	/// Absolute UTC deadlines keyed by friend member id, built from the server's remaining seconds;
	/// null until SetTimeList runs.
	/// </summary>
	private Dictionary<long, DateTime> giftTimeList;
	private Dictionary<long, DateTime> matchTimeList;

	private void Init()
	{
		// Runs only before any data has arrived: it hides both the list and the empty state and
		// shows a count of 0, so re-entering the tab leaves a loaded list untouched.
		if (friendList == null)
		{
			list.SetActive(false);
			noEntry.SetActive(false);
			friendCountLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_BoxingFriends_FriendsLimit_Current", 0.ToString());
			friendLimitLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_BoxingFriends_FriendsLimit_Max", Constants.instance.GetSocialFriendsLimit());
		}
	}

	/// <summary>
	/// Row binder for the recycling view; index stays below friendList.Count because
	/// UpdateFriendList passes that count. Rows get timers only once SetTimeList has filled the
	/// maps.
	/// </summary>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		FriendListItem friendItem = item.GetComponent<FriendListItem>();
		if (friendItem == null) return;
		GameFriendInfo friendInfo = friendList[index];
		friendItem.SetFriendInfo(friendInfo, OnDollar, OnMatch, OnVisit, OnDelete);
		if (giftTimeList != null && giftTimeList.ContainsKey(friendInfo.friend_member_idx))
		{
			friendItem.SetGiftRemainTime(giftTimeList[friendInfo.friend_member_idx]);
		}
		if (matchTimeList != null && matchTimeList.ContainsKey(friendInfo.friend_member_idx))
		{
			friendItem.SetMatchRemainTime(matchTimeList[friendInfo.friend_member_idx]);
		}
	}

	private void OnDollar(FriendListItem selected)
	{
		if (selected == null) return;
		// A friend with zero score gets the no-point popup, and no server call is made.
		if (selected.gameFriendInfo.friend_scroe == 0)
		{
			UIPopupUtil.ShowCommonPopup(
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint_Title"),
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint"),
				true,
				() => { });
			return;
		}
		// The id is read now so that the callback writes the timer for this friend even if the row
		// is rebound while the request is pending.
		long friendMemberIdx = selected.gameFriendInfo.friend_member_idx;
		UISocialPanel.instance.SendGift(false, selected, (SocialTimeList timeInfo) =>
		{
			if (giftTimeList != null)
			{
				// Turns remaining seconds into a deadline: 3600 seconds left at 12:00 UTC gives
				// 13:00 UTC.
				DateTime remainTime = CommonUtil.UTCNow + new TimeSpan(0, 0, Convert.ToInt32(timeInfo.gift_reamin_sec));
				if (giftTimeList.ContainsKey(friendMemberIdx))
				{
					giftTimeList[friendMemberIdx] = remainTime;
				}
				else
				{
					giftTimeList.Add(friendMemberIdx, remainTime);
				}
				if (selected.gameFriendInfo.friend_member_idx == friendMemberIdx)
				{
					selected.SetGiftRemainTime(giftTimeList[friendMemberIdx]);
				}
			}
		});
	}

	private void OnMatch(FriendListItem selected)
	{
		if (selected == null) return;
	}

	private void OnVisit(FriendListItem selected)
	{
		if (selected == null) return;
		UIPanelManager.ShowProfilePanel(selected.gameFriendInfo.friend_member_idx);
	}

	private void OnDelete(FriendListItem selected)
	{
		if (selected == null) return;
		// Removal is allowed while the removal count is under the limit or once the reset time has
		// passed; with a limit of 3, a count of 3 and no reset yet, only the toast shows.
		if (UISocialPanel.instance.socialStatus.release_friend_count < Constants.instance.GetSocialBreakUpLimit() || MaldivesEvent.Instance.IsExpired(UISocialPanel.instance.socialStatus.next_init_time))
		{
			UIPopupUtil.ShowCommonPopup(
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_BreakUp_Title"),
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_BreakUp_Desc"),
				true,
				() =>
				{
					GameFriendInfo deletedInfo = selected.gameFriendInfo;
					SocialService.DeleteFriend(selected, (MaldivesResult result, SocialStatus socialStatus) =>
					{
						if (result.isSuccess)
						{
							// The local list drops the entry and the view is rebuilt without
							// refetching; the returned status replaces the shared one so the next
							// limit check sees the new count.
							friendList.Remove(deletedInfo);
							UpdateFriendList();
							if (socialStatus != null)
							{
								UISocialPanel.instance.socialStatus = socialStatus;
							}
						}
						else
						{
							UIPopupShortcut.CreateServerRequestFailed(result);
						}
					});
				},
				() => { });
		}
		else
		{
			var toast = Toast.Create(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Toast_BreakUpLimit"));
			toast.Show();
		}
	}

	public void SetFriendList(List<GameFriendInfo> friendList)
	{
		this.friendList = friendList;
		UpdateFriendList();
	}

	public void SetTimeList(List<SocialTimeList> timeList)
	{
		if (friendList == null) return;
		// Both maps are rebuilt from scratch with one entry per friend; friend ids must be unique,
		// because Dictionary.Add throws on a repeated key.
		giftTimeList = new Dictionary<long, DateTime>();
		matchTimeList = new Dictionary<long, DateTime>();
		for (int i = 0; i < friendList.Count; i++)
		{
			GameFriendInfo friendInfo = friendList[i];
			// A friend with no matching time entry keeps DateTime.MinValue, a deadline already in
			// the past.
			DateTime giftRemainTime = DateTime.MinValue;
			DateTime matchRemainTime = DateTime.MinValue;
			for (int j = 0; j < timeList.Count; j++)
			{
				if (timeList[j].target_memberidx == friendInfo.friend_member_idx)
				{
					giftRemainTime = CommonUtil.UTCNow + new TimeSpan(0, 0, Convert.ToInt32(timeList[j].gift_reamin_sec));
					matchRemainTime = CommonUtil.UTCNow + new TimeSpan(0, 0, Convert.ToInt32(timeList[j].friendly_match_remain_sec));
					break;
				}
			}
			giftTimeList.Add(friendInfo.friend_member_idx, giftRemainTime);
			matchTimeList.Add(friendInfo.friend_member_idx, matchRemainTime);
		}
		UpdateFriendList();
	}

	public void AddFriend(GameFriendInfo friendInfo)
	{
		// Needs SetFriendList to have run first, because friendList is used directly.
		friendList.Add(friendInfo);
		UpdateFriendList();
	}

	public bool IsGameFriend(long memberIdx)
	{
		// Linear scan by member id; returns false before the friend list has loaded.
		if (friendList == null) return false;
		for (int i = 0; i < friendList.Count; i++)
		{
			if (friendList[i].friend_member_idx == memberIdx)
			{
				return true;
			}
		}
		return false;
	}

	private void UpdateFriendList()
	{
		// Needs a non-null friendList. An empty list shows the empty state; otherwise the scroll
		// view is reinitialized with the new count so every row is rebound.
		if (friendList.Count == 0)
		{
			noEntry.SetActive(true);
			list.SetActive(false);
		}
		else
		{
			noEntry.SetActive(false);
			list.SetActive(true);
			scrollView.Initialization(friendList.Count, OnScrolling);
		}
		friendCountLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_BoxingFriends_FriendsLimit_Current", friendList.Count);
		friendLimitLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_BoxingFriends_FriendsLimit_Max", Constants.instance.GetSocialFriendsLimit());
	}

	public override void OnClose()
	{
	}

	public override void OnEnterPanel()
	{
		Init();
	}

	public override void OnLeavePanel()
	{
	}
}

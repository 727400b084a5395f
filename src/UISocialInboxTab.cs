/*
 * Shows pending friend invitations and lets the player accept them. Each tab entry refetches the
 * list from the server, marks the fetched invites as read and clears the invite notification.
 * Accepting an invite sends it to the server and, on success, adds the returned friend to the game
 * friends tab; the list is always refetched afterwards so it matches the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MaldivesUnity;
using Marlboro;
using Marlboro.Xml;
using Marlboro.StringTable;
using Champion.Game;
using Champion.UI;
using Marlboro.Social;

public class UISocialInboxTab : UITabActivity
{
	[SerializeField] private UIRecyclingScrollView scrollView;
	[SerializeField] private UISocialGameFriendsTab gameFriendsTab;
	[SerializeField] private GameObject noneLabel;

	/// <summary>
	/// Replaced on each fetch; it is never null after the first response, because a missing list
	/// becomes an empty one.
	/// </summary>
	private List<FriendInviteInfo> inviteList;

	private void Init()
	{
		noneLabel.SetActive(false);
		GetInviteList();
	}

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		InviteInboxListItem inviteItem = item.GetComponent<InviteInboxListItem>();
		if (inviteItem == null) return;
		FriendInviteInfo inviteInfo = inviteList[index];
		inviteItem.SetInviteInfo(inviteInfo, OnAcceptInvite);
	}

	private void OnAcceptInvite(InviteInboxListItem selected)
	{
		if (selected == null) return;
		// 초대 수락 진행
		SocialService.AcceptInvite(selected, (MaldivesResult result, GameFriendInfo friendInfo) =>
		{
			// Only the error codes listed here get their own popups; any other failure uses the
			// generic server-failure popup.
			if (result.isSuccess)
			{
				if (friendInfo != null)
				{
					gameFriendsTab.AddFriend(friendInfo);
				}
			}
			else if (result.errorCode == 3020)
			{
				UIPopupUtil.ShowCommonPopup(
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Inbox_AcceptFail_Title"),
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Inbox_AcceptFail"),
					true,
					() => { });
			}
			else if (result.errorCode == 3026)
			{
				UIPopupUtil.ShowCommonPopup(
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Inbox_AcceptFail_Sender_Title"),
					BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Inbox_AcceptFail_Sender"),
					true,
					() => { });
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
			// Runs after every outcome, success or failure, so handled or stale invites leave the
			// list.
			GetInviteList();
		});
	}

	private void GetInviteList()
	{
		SocialService.GetInviteFriendList((MaldivesResult result, List<FriendInviteInfo> inviteList) =>
		{
			if (inviteList != null)
			{
				MaldivesSocial.MarkInviteAsRead(inviteList);
				NotificationExtension.SetSocialInvite(false);
				this.inviteList = inviteList;
			}
			else
			{
				this.inviteList = new List<FriendInviteInfo>();
			}
			// The view and empty label are updated before any failure popup, so a failed fetch
			// still shows an empty list.
			scrollView.Initialization(this.inviteList.Count, OnScrolling);
			if (this.inviteList.Count == 0)
			{
				noneLabel.SetActive(true);
			}
			else
			{
				noneLabel.SetActive(false);
			}
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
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

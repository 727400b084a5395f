/*
 * Runs the find-friends tab: a recommended list fetched from the server and shown in a recycling
 * scroll view, and a nickname search whose single hit appears in one separate row. Invites from
 * both go through OnInviteFriend, which on success removes the invited entry from whichever view
 * shows it. ShowRecommendFriends and ShowSearchResult switch which view, title and message are
 * visible. The recommended list is fetched only while none is cached, so it persists across panel
 * visits.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using Marlboro.Social;
using Champion.UI;
using MaldivesUnity;


public class UISocialFindFriendsTab : UITabActivity
{
	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private UIRecyclingScrollView scrollView;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private UIInput input;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private UILabel searchResultLabel;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private UIButton searchButton;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private GameObject titleDefault;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private GameObject titleSearchResult;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private FindFriendListItem searchResult;
	#pragma warning restore 0649

	private List<RCGameFriend> friendList;

	public void Init()
	{
		// The fetch is asynchronous, and its callback shows the list again once the data arrives.
		if (friendList == null)
			this.GetRecommendFriendList();

		this.searchButton.isEnabled = false;


		this.ShowRecommendFriends();
	}

	/// <summary>
	/// The index is a position in friendList, so the scroll view must be reinitialized whenever
	/// that list changes length.
	/// </summary>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		FindFriendListItem tabItem = item.GetComponent<FindFriendListItem>();
		if (tabItem == null)
			return;			
		
		RCGameFriend info = friendList[index];
		tabItem.SetInviteInfo(info, OnInviteFriend);
	}

	private void OnInviteFriend(FindFriendListItem selected)
	{
		if (selected == null)
			return;
		
		SocialService.InviteFriend(selected, (MaldivesResult result) =>
		{
			if (result.isSuccess)
			{
				//친구추가에 성공했다면 리스트에서 지워야함
				RCGameFriend friendInfo = selected.inviteInfo;

				//추천리스트에서 친구추가
				if (friendList != null && friendList.Contains(friendInfo) == true)
				{
					// Reinitializing with the new count keeps the scroll indexes in step with the
					// shortened list; for example, inviting one of 5 entries leaves indexes 0 to
					// 3.
					friendList.Remove(friendInfo);
					scrollView.Initialization(friendList.Count, OnScrolling);
				}
				//검색결과에서 친구추가
				else if (this.searchResult.inviteInfo == friendInfo)
					this.searchResult.gameObject.SetActive(false);
			}
			else
				UIPopupShortcut.CreateServerRequestFailed(result);
		});
	}

	private void GetRecommendFriendList()
	{
		SocialService.GetRecommendFriendList( (MaldivesResult result, List<RCGameFriend> recommendList) =>
		{
			if (result.isSuccess)
			{
				// A successful reply with a null list leaves friendList null, so the next Init
				// requests it again.
				if (recommendList != null)
				{
					friendList = recommendList;
					scrollView.Initialization(friendList.Count, OnScrolling);

					this.ShowRecommendFriends();
				}
			}
			else
				UIPopupShortcut.CreateServerRequestFailed(result);
		});
	}

	public void OnSearchButton()
	{
		// The input must be 2 to 16 characters long, as checked by IsValidInput.
		if (IsValidInput() == false)
		{
			Toast toast = Toast.Create(Language.instance.GetItem("Scene_Social_Popup_Search_AddFriendFail"));
			toast.Show();
			return;
		}

		SocialService.SearchByNickname(input.value, (MaldivesResult result, RCGameFriend searchResult) => 
		{
			if (result.isSuccess)
			{
				if (searchResult != null)
				{
					this.searchResult.SetInviteInfo(searchResult, OnInviteFriend);
					this.ShowSearchResult(true);
				}
				else
				{
					// A successful reply with no hit shows the message label with whatever text it
					// last held.
					this.ShowSearchResult(false);
				}
			}
			else
			{
				// Each listed error code selects its own message key; any other failure opens the
				// generic request-failed popup. Every failed reply ends by showing the label
				// instead of a result row.
				if(result.errorCode == 3025) 
					this.searchResultLabel.text = Language.instance.GetItem("Scene_Social_Popup_Search_NotExist");
				else if (result.errorCode == 3024)
					this.searchResultLabel.text = Language.instance.GetItem("Scene_Social_Popup_Search_AlreadyFriend");
				else if (result.errorCode == 3027)
					this.searchResultLabel.text = Language.instance.GetItem("Scene_Social_Popup_Search_SelfSearch");
				else
					UIPopupShortcut.CreateServerRequestFailed(result);

				this.ShowSearchResult(false);
			}
		});
	}

	public void OnInputChange()
	{
		if (IsValidInput())
			this.searchButton.isEnabled = true;
		else
			this.searchButton.isEnabled = false;
	}

	private bool IsValidInput()
	{
		if (this.input == null)
			return false;

		// Both bounds are inclusive: 2 and 16 characters pass, while 1 or 17 fail.
		if (input.value.Length < 2 || input.value.Length >  16)
			return false;

		return true;
	}

	private void ShowRecommendFriends()
	{
		this.scrollView.gameObject.SetActive(true);
		this.searchResult.gameObject.SetActive(false);
		this.titleDefault.SetActive(true);
		this.titleSearchResult.SetActive(false);
		this.searchResultLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the recommended list, then shows the result row when there is a hit and the message
	/// label when there is not.
	/// </summary>
	private void ShowSearchResult(bool hasSearchResult)
	{
		this.scrollView.gameObject.SetActive(false);
		this.searchResult.gameObject.SetActive(hasSearchResult);

		this.titleDefault.SetActive(false);
		this.titleSearchResult.SetActive(true);
		this.searchResultLabel.gameObject.SetActive(!hasSearchResult);
	}

	public override void OnClose()
	{

	}

	public override void OnEnterPanel()
	{
		this.Init();
	}

	/// <summary>
	/// Clears the query, so the next visit starts with an empty field and a disabled search button.
	/// </summary>
	public override void OnLeavePanel()
	{
		this.input.value = string.Empty;
		this.searchButton.isEnabled = false;
	}
}

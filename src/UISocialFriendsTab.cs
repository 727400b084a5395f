/*
 * Lists Facebook friends who play the game but are not yet game friends, along with each friend's
 * gift and match cooldowns. Loading starts from Facebook sign-in or a sync request, and
 * OnLoadFriends sends the loaded friends' platform ids to the server. The reply goes to
 * SetFriendList, which filters and caps the list and matches Facebook profiles, and to
 * SetTimeList, which turns remaining seconds into UTC end times. Both end in UpdateFriendList,
 * which reinitializes the recycling scroll view. OnScrolling then fills each reused FriendListItem
 * from dictionaries keyed by friend_memberidx.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using Marlboro.Social;
using MaldivesUnity;
using MaldivesUnity.Util;
using Champion;
using Champion.SocialPlatforms;

public class UISocialFriendsTab : UITabActivity
{
	[UnityEngine.SerializeField]
	private UIRecyclingScrollView scrollView;
	[UnityEngine.SerializeField]
	private GameObject list;
	[UnityEngine.SerializeField]
	private GameObject noEntry;

	private List<SocialFriendInfo> friendList;
	/// <summary>
	/// Cooldown end times in UTC, keyed by member index. SetTimeList replaces them as a whole, and
	/// OnDollar updates single entries after a gift is sent.
	/// </summary>
	private Dictionary<long, DateTime> giftTimeList;
	private Dictionary<long, DateTime> matchTimeList;

	private Dictionary<long, string> nameList;
	private Dictionary<long, FacebookUserProfile> facebookProfileList;

	/// <summary>
	/// Shows the list only when logged in to Facebook, and the no-entry view otherwise.
	/// </summary>
	private void Init()
	{
		if (FBManager.IsLoggedIn)
		{
			this.noEntry.SetActive(false);
			this.list.SetActive(true);
		}
		else
		{
			this.noEntry.SetActive(true);
			this.list.SetActive(false);
		}
	}

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		FriendListItem tabItem = item.GetComponent<FriendListItem>();
		if (tabItem == null)
			return;

		SocialFriendInfo info = friendList[index];
		FacebookUserProfile profile = null;
		if (facebookProfileList != null)
			profile = facebookProfileList[info.friend_memberidx];
		
		// SetFriendInfo resets the row's cooldowns, so the stored end times must be applied after
		// it.
		tabItem.SetFriendInfo(info, profile, OnDollar, OnMatch, OnVisit);

		if (this.giftTimeList != null && this.giftTimeList.ContainsKey(info.friend_memberidx))
			tabItem.SetGiftRemainTime(this.giftTimeList[info.friend_memberidx]);
		
		if (this.matchTimeList != null && this.matchTimeList.ContainsKey(info.friend_memberidx))
			tabItem.SetMatchRemainTime(this.matchTimeList[info.friend_memberidx]);
	}

	private void OnDollar(FriendListItem selected)
	{
		if (selected == null)
			return;

		// A friend with a score of zero gets the popup instead, and nothing is sent.
		if (selected.socialFriendInfo.friend_score == 0)
		{
			UIPopupUtil.ShowCommonPopup(
				Language.instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint_Title"),
				Language.instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint"),
				true,
				() => { });
			return;
		}

		// The member index is captured before the asynchronous send because the row may be
		// recycled to another friend before the reply arrives. The comparison below updates the
		// row only if it still shows the same friend.
		long targetMemberIndex = selected.socialFriendInfo.friend_memberidx;
		UISocialPanel.instance.SendGift(true, selected, (SocialTimeList timeInfo) =>
		{
			if (this.giftTimeList != null)
			{
				// Remaining seconds become an absolute UTC end time; for example, 3600 seconds
				// left gives now plus one hour.
				DateTime time = CommonUtil.UTCNow + new TimeSpan(0, 0, System.Convert.ToInt32(timeInfo.gift_reamin_sec));
				if (this.giftTimeList.ContainsKey(targetMemberIndex))
					this.giftTimeList[targetMemberIndex] = time;
				else
					this.giftTimeList.Add(targetMemberIndex, time);

				if (selected.socialFriendInfo.friend_memberidx == targetMemberIndex)
					selected.SetGiftRemainTime(this.giftTimeList[targetMemberIndex]);
			}
		});
	}

	private void OnMatch(FriendListItem selected)
	{
		if (selected == null)
			return;
	}

	private void OnVisit(FriendListItem selected)
	{
		if (selected == null)
			return;

		UIPanelManager.ShowProfilePanel(selected.socialFriendInfo.friend_memberidx);
	}

	/// <summary>
	/// When logged in and the Facebook friends are not loaded yet, this loads them and calls itself
	/// again. A failed load re-enters with hasFailedToLoadFriend set, which skips the Facebook
	/// lookups. With no Facebook friends available, every entry is then rejected and the list ends
	/// up empty.
	/// </summary>
	public void SetFriendList(List<SocialFriendInfo> friendList, bool hasFailedToLoadFriend=false)
	{
		ISocialPlatform platform = null;
		IUserProfile[] facebookFriends = null;
		if(hasFailedToLoadFriend == false && FBManager.IsLoggedIn)
		{
			platform = CustomSocial.Get(Marlboro.GameAuth.PlatformType.FACEBOOK);
			if (platform.friends != null)
			{
				facebookFriends = platform.friends;
			}
			else
			{
				platform.LoadFriends((bool success) =>
				{
					if (success)
						this.SetFriendList(friendList);
					else
						this.SetFriendList(friendList, true);
				});

				return;
			}
		}

		List<SocialFriendInfo> result = new List<SocialFriendInfo>();
		// The cap counts input entries, not accepted ones, so rejected entries still use it up.
		// With a cap of 10 and 3 game friends among the first 10 inputs, at most 7 rows result.
		for(int i=0; i<friendList.Count && i < MonoSingleton<Constants>.instance.GetSocialFacebookListCount(); i++)
		{
			//로그인을 하지 않았거나 이미 게임친구일 경우 제거
			if (IsValidFacebookFriend(friendList[i], facebookFriends) == false)
				continue;

			result.Add(friendList[i]);
		}

		this.friendList = result;

		// Profile matching needs the loaded Facebook friends, so it runs only on this path;
		// otherwise the earlier profile dictionary stays as it was.
		if (hasFailedToLoadFriend == false && FBManager.IsLoggedIn)
			this.MatchFacebookFriend();

		this.UpdateFriendList();
	}

	private bool IsValidFacebookFriend(SocialFriendInfo friendInfo, IUserProfile[] facebookFriends)
	{
		// Existing game friends are rejected first. Any other friend is kept only if its platform
		// id matches a loaded Facebook friend, and a null array rejects it.
		if (UISocialPanel.instance.IsGameFriend(friendInfo.friend_memberidx) == true)
			return false;

		if(facebookFriends != null)
		{
			for(int i=0; i<facebookFriends.Length; i++)
			{
				IUserProfile friend = facebookFriends[i];
				if (friendInfo.friend_platformid == facebookFriends[i].id)
					return true;
			}
		}

		return false;
	}

	private void MatchFacebookFriend()
	{
		ISocialPlatform platform = CustomSocial.Get(Marlboro.GameAuth.PlatformType.FACEBOOK);

		nameList = new Dictionary<long, string>();
		facebookProfileList = new Dictionary<long, FacebookUserProfile>();

		for(int i=0; i<friendList.Count; i++)
		{
			// This is a linear search per friend. An unmatched friend gets an empty name and a
			// null profile, which FriendListItem shows as a blank name with no picture. A repeated
			// member index makes Dictionary.Add throw.
			SocialFriendInfo item = friendList [i];

			string name = string.Empty;
			FacebookUserProfile profile = null;
			for(int j=0; j<platform.friends.Length; j++)
			{
				var myPlatformFriend = platform.friends [j];

				if(myPlatformFriend.id == item.friend_platformid)
				{
					name = myPlatformFriend.userName;
					profile = myPlatformFriend as FacebookUserProfile;
					break;
				}
			}
			nameList.Add(item.friend_memberidx, name);
			facebookProfileList.Add(item.friend_memberidx, profile);
		}
	}

	public  void SetTimeList(List<SocialTimeList> timeList)
	{
		// Both dictionaries are rebuilt from scratch, so cooldowns absent from the new list are
		// dropped. A repeated target member index makes Add throw.
		giftTimeList = new Dictionary<long, DateTime>();
		matchTimeList = new Dictionary<long, DateTime>();

		for(int i=0; i<timeList.Count; i++)
		{
			SocialTimeList item = timeList[i];

			DateTime giftTime = CommonUtil.UTCNow + new TimeSpan(0, 0, System.Convert.ToInt32(item.gift_reamin_sec));
			DateTime matchTime = CommonUtil.UTCNow + new TimeSpan(0, 0, System.Convert.ToInt32(item.friendly_match_remain_sec));

			giftTimeList.Add(item.target_memberidx, giftTime);
			matchTimeList.Add(item.target_memberidx, matchTime);
		}

		this.UpdateFriendList();
	}

	private void UpdateFriendList()
	{
		// Nothing is shown until SetFriendList has run.
		if (this.friendList == null)
			return;

		scrollView.Initialization(this.friendList.Count, OnScrolling);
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

	public void OnConnectButton()
	{
		ISocialPlatform myPlatform = CustomSocial.Get(Marlboro.GameAuth.PlatformType.FACEBOOK);
		// Acts only when not yet authenticated. After the platform and server logins succeed, the
		// list stays hidden until OnLoadFriends shows it again. A failed sign-in signs the
		// platform out.
		if (myPlatform.authenticated == false)
		{
			myPlatform.Authenticate( (bool success, string error) =>
				{
					if(success)
					{
						Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook(()=>
							{
								Init();
								this.list.SetActive(false);
								OnLoginSuccess();
							});
					}
					else
						myPlatform.SignOut();
				});
		}
	}

	private void OnLoginSuccess()
	{
		ISocialPlatform platform = CustomSocial.Get(Marlboro.GameAuth.PlatformType.FACEBOOK);
		platform.LoadFriends((bool success) => 
		{
			this.OnLoadFriends(success);
		});
	}
	
	public void OnFacebookFriendSync()
	{
		if (!FBManager.IsLoggedIn)
			return;
		
		ISocialPlatform platform = CustomSocial.Get(Marlboro.GameAuth.PlatformType.FACEBOOK);
		// When not authenticated, this signs in and then repeats itself, so the friend load
		// happens on the second pass.
		if (platform.authenticated == false)
		{
			platform.Authenticate((bool success, string error) =>
			{
				if (success)
				{
					Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook(() =>
					{
						OnFacebookFriendSync();
					});
				}
				else
					platform.SignOut();
			});

			return;
		}

		platform.LoadFriends(OnLoadFriends);
	}

	private void OnLoadFriends(bool success)
	{
		ISocialPlatform platform = CustomSocial.Get(Marlboro.GameAuth.PlatformType.FACEBOOK);
		List<string> idList = new List<string>();

		// A failed or empty load produces an empty list with hasFailedToLoadFriend set, which
		// keeps SetFriendList from starting another load.
		if (!success || platform.friends == null)
		{
			SetFriendList(new List<SocialFriendInfo>(), true);
			this.list.SetActive(true);
			return;
		}

		
		//id리스트를 만들어서 서버에 친구리스트 참조요청 + ios대응으로 더 많은 리스트 전송
		for (int i = 0; i < platform.friends.Length && i < MonoSingleton<Constants>.instance.GetSocialFacebookListCount() * 2 ; i++)
		{
			// Up to twice the display cap of ids is sent, and SetFriendList cuts the server's
			// reply back to the cap after filtering.
			FacebookUserProfile friend = platform.friends[i] as FacebookUserProfile;
			idList.Add(friend.id);
		}

		// With no ids the server is not called and an empty list is shown.
		if (idList.Count > 0)
		{
			
			//서버에 친구리스트 업데이트요청
			SocialService.FacebookFriendSync(idList, (MaldivesResult result, List<SocialFriendInfo> socialFriendList, List<SocialTimeList> timeList) => 
			{
				if (result.isSuccess)
				{
					if (socialFriendList != null)
					{
						// SetTimeList also rebuilds the scroll view, so setting the friends first
						// lets that rebuild apply the cooldowns to the new list.
						this.SetFriendList(socialFriendList);
						this.list.SetActive(true);
					}
					if (timeList != null)
						this.SetTimeList(timeList);
				}
				else
					UIPopupShortcut.CreateServerRequestFailed(result);
			});
		}
		else
		{
			SetFriendList(new List<SocialFriendInfo>());
			this.list.SetActive(true);
		}
	}
	
	public void OnClickInvite()
	{
		ISocialPlatform platform = CustomSocial.Get(Marlboro.GameAuth.PlatformType.FACEBOOK);
		// Follows the same sign-in-then-retry pattern as OnFacebookFriendSync before calling
		// Invite.
		if (platform.authenticated == false)
		{
			platform.Authenticate((bool success, string error) =>
			{
				if (success)
				{
					Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook(()=>
					{
						OnClickInvite();
					});
				}
				else
					platform.SignOut();
			});

			return;
		}

		platform.Invite(OnInviteFriends);
	}
	
	private void OnInviteFriends(bool success, List<string> friendIds)
	{
	}
}

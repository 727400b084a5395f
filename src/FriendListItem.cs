/*
 * Drives one row of the friend list. It fills the name, trophy, flag and picture from either a
 * game-friend record or a social-friend record with an optional Facebook profile. It keeps the end
 * times of the gift and match cooldowns and forwards button clicks to delegates supplied by the
 * owning tab. A repeating tick started in Start compares each end time with the current UTC time
 * and switches that button between its usable state and a countdown. Setting a friend resets both
 * end times, so callers with cooldown data must call SetGiftRemainTime or SetMatchRemainTime after
 * SetFriendInfo, not before.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Marlboro.Social;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using Champion.SocialPlatforms;
using Champion;

public class FriendListItem : MonoBehaviour
{
	[UnityEngine.SerializeField]
	private UILabel userNameLabel;
	[UnityEngine.SerializeField]
	private UILabel trophyPointLabel;
	[UnityEngine.SerializeField]
	private UISprite userFlag;
	[UnityEngine.SerializeField]
	private UITexture userPicture;
	[UnityEngine.SerializeField]
	private UIButton dollarButton;
	[UnityEngine.SerializeField]
	private GameObject dollarActive;
	[UnityEngine.SerializeField]
	private UILabel dollarGiftValueLabel;
	[UnityEngine.SerializeField]
	private GameObject dollarInactive;
	[UnityEngine.SerializeField]
	private UILabel dollarRemainTimeLabel;
	/// <summary>
	/// Every callback receives the row itself, so a handler reads the friend data through
	/// gameFriendInfo or socialFriendInfo rather than through a list index.
	/// </summary>
	public delegate void EventDelegate(FriendListItem item);

	[UnityEngine.SerializeField]
	private GameObject dollarUpdating;

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private UIButton matchButton;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private GameObject matchActive;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private GameObject matchInactive;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private UILabel matchRemainTimeLabel;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private UIButton visitButton;
	#pragma warning restore 0649

	#pragma warning disable 0649
	[UnityEngine.SerializeField]
	private UIButton deleteButton;
	#pragma warning restore 0649

	private FriendListItem.EventDelegate onClickDollarButton;
	private FriendListItem.EventDelegate onClickMatchButton;
	private FriendListItem.EventDelegate onClickVisitButton;
	private FriendListItem.EventDelegate onClickDelButton;
	/// <summary>
	/// Copied from the friend record on each SetFriendInfo and read by SetDollarButton to choose
	/// between the usable look and the updating look.
	/// </summary>
	private bool isScoreUpdating;

	[HideInInspector]
	public GameFriendInfo gameFriendInfo { get; private set; }
	[HideInInspector]
	public SocialFriendInfo socialFriendInfo { get; private set; }

	/// <summary>
	/// UTC instant when the gift cooldown ends; SetFriendInfo writes DateTime.MinValue here
	/// together with the usable button state.
	/// </summary>
	private DateTime giftTime = DateTime.MinValue; 
	private DateTime matchTime = DateTime.MinValue;
	/// <summary>
	/// Interval in seconds for both the first UpdateTime call and each repeated call.
	/// </summary>
	private readonly float updateTime = 1.0f;

	private void Start()
	{
		// UpdateTime is invoked by its name as a string, so renaming that method breaks the
		// countdowns.
		InvokeRepeating("UpdateTime", updateTime, updateTime);
	}

	private void UpdateTime()
	{
		// While the end time is still ahead, the label shows end minus now. For example, an end
		// time 90 seconds ahead yields a 90-second TimeSpan, which shrinks by one second per tick.
		if (MaldivesEvent.Instance.IsExpired(giftTime))
		{
			SetDollarButton(true);
		}
		else
		{
			TimeSpan time = giftTime - CommonUtil.UTCNow;
			SetDollarButton(false, StringTableExtension.ToString(time, 2));
		}

		if (MaldivesEvent.Instance.IsExpired(matchTime))
		{
			SetMatchButton(true);
		}
		else
		{
			TimeSpan time = matchTime - CommonUtil.UTCNow;
			SetMatchButton(false, StringTableExtension.ToString(time, 2));
		}
	}

	public void SetFriendInfo(GameFriendInfo info, EventDelegate onClickDollarButton, EventDelegate onClickMatchButton, EventDelegate onClickVisitButton, EventDelegate onClickDelButton)
	{
		gameFriendInfo = info;
		// Must be set before the buttons are reset at the end of this method, because
		// SetDollarButton reads it.
		isScoreUpdating = info.score_updating;

		userNameLabel.text = Language.instance.Format("Scene_Social_BoxingFriends_Name", info.friend_membername);
		if (isScoreUpdating)
		{
			trophyPointLabel.text = Language.instance.GetItem("Scene_Social_Initiating_Btn");
		}
		else
		{
			trophyPointLabel.text = Language.instance.Format("Scene_Social_Trophy_Value", info.friend_scroe);
		}
		// The gift value comes from the same score even while the trophy label shows the updating
		// text.
		dollarGiftValueLabel.text = Language.instance.Format("Scene_Social_GiftValue_Btn", info.friend_scroe);

		userFlag.SetFlagImage(info.friend_nationid);

		// An empty image path clears the texture, so a reused row does not keep the previous
		// friend's picture.
		if (string.IsNullOrEmpty(info.friend_profile_img))
		{
			userPicture.mainTexture = null;
		}
		else
		{
			userPicture.DownloadTextureEncrypt(userPicture, info.friend_profile_img);
		}
		this.onClickDollarButton = onClickDollarButton;
		this.onClickMatchButton = onClickMatchButton;
		this.onClickVisitButton = onClickVisitButton;
		this.onClickDelButton = onClickDelButton;

		// Resetting both end times keeps a reused row from showing the previous friend's cooldown.
		giftTime = DateTime.MinValue;
		matchTime = DateTime.MinValue;
		this.SetDollarButton(true, string.Empty);
		this.SetMatchButton(true, string.Empty);
	}

	/// <summary>
	/// This overload takes no delete callback, so onClickDelButton keeps whatever it held before,
	/// and gameFriendInfo is left untouched.
	/// </summary>
	public void SetFriendInfo(SocialFriendInfo info, FacebookUserProfile profile, EventDelegate onClickDollarButton, EventDelegate onClickMatchButton, EventDelegate onClickVisitButton)
	{
		socialFriendInfo = info;
		isScoreUpdating = info.score_updating;

		if (isScoreUpdating)
		{
			trophyPointLabel.text = Language.instance.GetItem("Scene_Social_Initiating_Btn");
		}
		else
		{
			trophyPointLabel.text = Language.instance.Format("Scene_Social_Trophy_Value", info.friend_score);
		}
		dollarGiftValueLabel.text = Language.instance.Format("Scene_Social_GiftValue_Btn", info.friend_score);

		// Without a profile the row shows an empty name and no picture. With a profile but no
		// image URL, the texture already held by the profile is used directly.
		if (profile != null)
		{
			userNameLabel.text = Language.instance.Format("Scene_Social_BoxingFriends_Name", profile.userName);
			if (string.IsNullOrEmpty(profile.imageURL))
				userPicture.mainTexture = profile.image;
			else
				userPicture.DownloadTextureEncrypt(userPicture, profile.imageURL);
		}
		else
		{
			userNameLabel.text = Language.instance.Format("Scene_Social_BoxingFriends_Name", string.Empty);
			userPicture.mainTexture = null;
		}

		this.onClickDollarButton = onClickDollarButton;
		this.onClickMatchButton = onClickMatchButton;
		this.onClickVisitButton = onClickVisitButton;

		giftTime = DateTime.MinValue;
		matchTime = DateTime.MinValue;
		this.SetDollarButton(true, string.Empty);
		this.SetMatchButton(true, string.Empty);
	}

	/// <summary>
	/// Calls UpdateTime at once so the row shows the new end time without waiting for the next
	/// tick.
	/// </summary>
	public void SetGiftRemainTime(DateTime giftTime)
	{
		this.giftTime = giftTime;
		this.UpdateTime();
	}

	public void SetMatchRemainTime(DateTime matchTime)
	{
		this.matchTime = matchTime;
		this.UpdateTime();
	}

	#region ButtonControll
	/// <summary>
	/// There are three looks. Active and not updating enables the button; active while the score is
	/// updating shows only the updating object with the button disabled; inactive shows the
	/// inactive object and the countdown. For example, isActive true and isScoreUpdating true give
	/// isButton false, so dollarActive and dollarInactive are hidden and dollarUpdating is shown.
	/// </summary>
	public void SetDollarButton(bool isActive, string remainTime="")
	{
		bool isButton = isActive && !isScoreUpdating;

		dollarButton.isEnabled = isButton;

		dollarActive.SetActive(isButton);
		dollarInactive.SetActive(!isActive);
		dollarUpdating.SetActive(isActive && isScoreUpdating);
		// The label is formatted on every call; with the default remainTime the format receives an
		// empty string.
		dollarRemainTimeLabel.text = Language.instance.Format("Scene_Social_RemainTime_Btn", remainTime);
	}

	/// <summary>
	/// Unlike the dollar button, the score-updating flag has no effect here.
	/// </summary>
	public void SetMatchButton(bool isActive, string remainTime="")
	{
		matchButton.isEnabled = isActive;
		matchActive.SetActive(isActive);
		matchInactive.SetActive(!isActive);
		matchRemainTimeLabel.text = Language.instance.Format("Scene_Social_RemainTime_Btn", remainTime);
	}

	/// <summary>
	/// Each click handler below passes the row to the delegate given in SetFriendInfo and does
	/// nothing when that delegate is null.
	/// </summary>
	public void OnDollarButtonClick()
	{
		if (onClickDollarButton != null)
			onClickDollarButton(this);
	}

	public void OnMatchButtonClick()
	{
		if (onClickMatchButton != null)
			onClickMatchButton(this);
	}

	public void OnVisitButtonClick()
	{
		if (onClickVisitButton != null)
			onClickVisitButton(this);
	}

	public void OnDelButtonClick()
	{
		if (onClickDelButton != null)
			onClickDelButton(this);
	}
	#endregion
}

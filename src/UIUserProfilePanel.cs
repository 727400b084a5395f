/*
 * The profile panel ("UserProfilePanel") of the profile scenes. The scene's context names the member
 * (MEMBER_IDX). The player's own profile is shown from PCDataManager and its introduction can be edited (typed in
 * the input, saved with UserDataService.RequestChangeUserIntro, the profile refreshed from the answer); another
 * player's profile is fetched with UserDataService.RequestUserProfileData and only shown.
 */
using MaldivesUnity;
using Marlboro.MatchBot;
using UnityEngine;

public class UIUserProfilePanel : UIPanelActivity
{
	[SerializeField]
	private UILabelHelper _userName;

	[SerializeField]
	private UILabelHelper _userLevel;

	[SerializeField]
	private UILabelHelper _score;

	[SerializeField]
	private UILabel _intro;

	[SerializeField]
	private UISprite _flag;

	[SerializeField]
	private UIInput _introInput;

	[SerializeField]
	private GameObject _editButton;

	private long memberIdx;

	private bool isMine;

	public override void HandleContext(Intent it)
	{
		memberIdx = (it != null && it.Contains("MEMBER_IDX")) ? (long)it["MEMBER_IDX"] : MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
		isMine = MonoSingleton<PCDataManager>.instance.IsMyself(memberIdx);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		_editButton.SetActive(isMine);
		_introInput.gameObject.SetActive(isMine);
		if (isMine)
		{
			ShowMine();
			return;
		}
		Show(null, string.Empty, 0, 0, string.Empty);
		UserDataService.RequestUserProfileData(memberIdx, (MaldivesResult result, UserProfileData data) =>
		{
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			MatchUserProfile profile = (data != null) ? data.userprofiledata : null;
			if (profile != null && gameObject.activeInHierarchy)
			{
				Show(profile.UserName, profile.Country, profile.UserLevel, profile.SCORE, profile.IntroMsg);
			}
		});
	}

	private void ShowMine()
	{
		PCDataManager pc = MonoSingleton<PCDataManager>.instance;
		Show(pc.userName, pc.Country, pc.level, pc.LeaderScore, pc.Reply);
		// The input holds the player's own words: the "no introduction" text the profile shows is not one.
		_introInput.value = (pc.Reply == string.Empty.GetReplyString()) ? string.Empty : pc.Reply;
	}

	private void Show(string name, string country, int level, long score, string intro)
	{
		_userName.DoRefresh(name ?? string.Empty);
		_userLevel.DoRefresh(level);
		_score.DoRefresh(score);
		_intro.text = intro ?? string.Empty;
		_flag.SetFlagImage(country);
	}

	/// <summary>
	/// Saves the typed introduction as the player's; the profile shows what the server kept.
	/// </summary>
	public void OnSaveIntro()
	{
		if (!isMine)
		{
			return;
		}
		string intro = _introInput.value ?? string.Empty;
		UserDataService.RequestChangeUserIntro(intro.Trim(), (MaldivesResult result) =>
		{
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			if (gameObject.activeInHierarchy)
			{
				ShowMine();
			}
		});
	}
}

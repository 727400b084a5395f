/*
 * The profile panel ("UserProfilePanel") of the profile scenes. The scene's context names the member
 * (MEMBER_IDX). The player's own profile is shown from PCDataManager and its introduction can be edited (typed in
 * the input, saved with UserDataService.RequestChangeUserIntro, the profile refreshed from the answer); another
 * player's profile is fetched with UserDataService.RequestUserProfileData and only shown. The profile's tabs (stats,
 * gloves, costumes, play record) show the member's profile as the server answers it, the own one too; the own
 * profile's visibility toggle keeps the choice with PCDataManager.
 */
using System.Collections.Generic;
using MaldivesUnity;
using Marlboro.GameItem;
using Marlboro.MatchBot;
using Marlboro.Stat;
using Marlboro.StringTable;
using Marlboro.UserData;
using UnityEngine;

public class UIUserProfilePanel : UITabPanelActivity
{
	/// <summary>
	/// The play record's rows: the play log's counters of these kinds.
	/// </summary>
	private static readonly PlayLogType[] RecordTypes =
	{
		PlayLogType.ChallengerWinMatchTypeCount, PlayLogType.ChallengerLoseMatchTypeCount, PlayLogType.ArcadeWinCount, PlayLogType.ArcadeLoseCount
	};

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

	[SerializeField]
	private UIToggle _visibleToggle;

	private long memberIdx;

	private Intent parcel;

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
		_visibleToggle.gameObject.SetActive(isMine);
		parcel = null;
		if (isMine)
		{
			ShowMine();
			_visibleToggle.value = MonoSingleton<PCDataManager>.instance.isVisibleProfile;
		}
		else
		{
			Show(null, string.Empty, 0, 0, string.Empty);
		}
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
				if (!isMine)
				{
					Show(profile.UserName, profile.Country, profile.UserLevel, profile.SCORE, profile.IntroMsg);
				}
				ShowTabs(profile, data.playlog);
			}
		});
	}

	/// <summary>
	/// The tabs' parcel from the profile: its stats, the main glove and the gloves worn beside it, the costumes and
	/// the play record; the first tab (stats) shown.
	/// </summary>
	private void ShowTabs(MatchUserProfile profile, List<PlayLog> playLog)
	{
		List<KeyValuePair<string, string>> stats = new List<KeyValuePair<string, string>>();
		if (profile.StatData != null)
		{
			foreach (StatItem stat in profile.StatData.STAT_LIST)
			{
				stats.Add(new KeyValuePair<string, string>(StringTable.Instance.GetStatName(stat.STAT_ID), stat.STAT_LEVEL.ToString()));
			}
		}
		List<KeyValuePair<string, string>> record = new List<KeyValuePair<string, string>>();
		foreach (PlayLogType type in RecordTypes)
		{
			long value = 0;
			foreach (PlayLog log in playLog ?? new List<PlayLog>())
			{
				value += (log.Type == type) ? log.Value : 0;
			}
			record.Add(new KeyValuePair<string, string>(StringTable.Instance.GetItem("Scene_ProfilePlayLogTap_" + type), value.ToString("n0")));
		}
		GearItem main = profile.GetOutfitGear();
		parcel = new Intent();
		parcel["IS_MY_PROFILE"] = isMine;
		parcel["IS_CLAN_MODE"] = false;
		parcel["MAIN_GLOVE"] = main;
		parcel["SUB_GLOVES"] = (profile.GearItems ?? new List<GearItem>()).FindAll(gear => gear != main);
		parcel["COSTUMES"] = profile.Costumes ?? new List<InventoryItem>();
		parcel["STATS"] = stats;
		parcel["RECORD"] = record;
		SetTab(0, parcel);
	}

	/// <summary>
	/// A tab button (its tabID) shows its tab.
	/// </summary>
	public void OnClickTab(GameObject button)
	{
		if (parcel != null)
		{
			SetTab(button.GetComponent<UITabButton>().tabID, parcel);
		}
	}

	/// <summary>
	/// The own profile's visibility toggle: the choice is kept and sent to the server.
	/// </summary>
	public void OnVisibleChanged()
	{
		PCDataManager pc = MonoSingleton<PCDataManager>.instance;
		if (!isMine || _visibleToggle.value == pc.isVisibleProfile)
		{
			return;
		}
		pc.ChangeProfileVisible(_visibleToggle.value);
		pc.RequestUpdateChanges();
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

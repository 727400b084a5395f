/*
 * Shows the division leaderboard and the total top-ranking leaderboard in two tabs. It also shows
 * the player's rank, reward and league countdown, plus the top ranker's profile. OnEnter asks
 * DivisionLeagueManager to load rankings. The callback caches the data, fills the labels and
 * recycling scroll lists, and opens the last-used tab, which is kept in a static field across
 * visits. After that it starts a once-per-second countdown. Division rows are marked as matchable
 * when they fall within a rank window around the player, and as protected when any of several
 * conditions holds. When the panel is re-entered with "IS_BACK", selectedMemberIdx, set before
 * opening a profile, brings the list back to that member.
 */
using System;
using Champion.UI;
using UnityEngine;
using Marlboro.DivisionLeague;
using Marlboro.StringTable;
using Marlboro.UserData;
using System.Collections.Generic;
using Evdebex;
using Marlboro.MatchRound;
using MaldivesUnity;
using MaldivesUnity.Util;

public class UILeaderBoard : UIPanelActivity
{
	private enum TabID
	{
		Division_Tab,
		Total_Tab
	}
	/// <summary>
	/// Static, so the chosen tab survives leaving and re-entering the panel.
	/// </summary>
	static GameObject preTabObject = null;

	/// <summary>
	/// Key of the total ranking inside topRanking.
	/// </summary>
	readonly int TOTAL_RANK = 1;
	private DivisionRanking curRanking;
	private Dictionary<int, DivisionTopRanking> topRanking = null;
	private bool isRankingData
	{
		get
		{
			return curRanking != null && curRanking.Count > 0 && curRanking.MyData != null;
		}
	}

	private bool isTotalRankingData
	{
		get
		{
			return topRanking != null && topRanking.Count > 0 && topRanking.ContainsKey(TOTAL_RANK);
		}
	}
	private int rankerMatchMaxUp;
	private int rankerMatchMaxDown;

	[SerializeField]
	private UITabButton divisionTabButton;
	[SerializeField]
	private UITabButton totalTabButton;
	[SerializeField]
	private UISprite championSprite;
	[SerializeField]
	private UILabelHelper divisionExpireTime;
	[SerializeField]
	private UILabelHelper divisionRanking;
	[SerializeField]
	private UILabelHelper tipLable;
	[SerializeField]
	private UIRecyclingScrollView divisionScrollView;
    [SerializeField]
    private UIRecyclingScrollView TotalScrollView;

	[SerializeField]
	private List<GameObject> disableObj = new List<GameObject>();
	[SerializeField]
	private UILeaderBoardListItem myListItem;
	[SerializeField]
	private GameObject noneObject;
	[SerializeField]
	private Transform spawnTarget;
	[SerializeField]
	private GameObject spawnPrefab;
	[SerializeField]
	private UITopRankerProfile topRankerProfile;

	[SerializeField]
	private GameObject notAvailable;

	UICommonRewardIcon rewardItem;
	private int boxerLayer = 9;

	private double LOGOUT_EXPIRED_TIEM
	{
		get
		{
			double val = 0;
			// When the constant is missing, TryGetValue leaves val at 0.
			Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Items.TryGetValue(Marlboro.Constants.ConstantsType.PVP_MATCHING_LOGOUT_PERIOD, out val);
			return val;
		}
	}

	private short MATCHE_REQUIRE_COST
	{
		get
		{
			double val = 0;
			Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Items.TryGetValue(Marlboro.Constants.ConstantsType.PVP_MATCHE_RESOURCE_CONSUME, out val);
			return (short)val;
		}
	}

	/// <summary>
	/// val is never assigned, so this always returns 0 and the score check in
	/// OnChangeIndexDivisionRanking matches rows with SCORE ≤ 0.
	/// </summary>
	private long DECREASE_PROTECT_HANDLER
	{
		get
		{
			double val = 0;
			return (long)val;
		}
	}

	public override void OnEnter()
	{
		boxerLayer = GameManager.player.gameObject.layer;
		Intent intent = MonoSingleton<GameManager>.instance.sceneManager.GetContext() as Intent;
		// Only a return carrying "IS_BACK" keeps the member chosen before opening a profile; any
		// other entry clears the selection.
		if(intent == null || !intent.Contains("IS_BACK"))
		{
			selectedMemberIdx = -1;
		}

		base.OnEnter();
		// The top-ranker widget is backed up here and restored in OnExit, and it stays hidden
		// behind notAvailable until a profile arrives.
		topRankerProfile.Backup();
		notAvailable.SetActive(true);
		topRankerProfile.gameObject.SetActive(false);

		MonoSingleton<DivisionLeagueManager>.instance.LoadRanking(OnResultDivisionLeague);
	}

	public override void OnExit()
	{
		topRankerProfile.Restore();
		base.OnExit();
	}

	private void OnResultDivisionLeague(MaldivesUnity.MaldivesResult result)
	{
		if(!result.isSuccess)
		{
			// On failure the popup is shown and neither the lists nor the countdown are started.
			UIPopupShortcut.CreateServerRequestFailed(result);
			return;
		}

		if(InitRankingData())
		{
			SetRewardItem();
			UIDivisionRanking();
			UIScrollList();

			// 탭 버튼 초기 설정
            if(preTabObject != null)
            {
                OnClickTabButton(preTabObject);
            }
            else
            {
                OnClickTabButton(divisionTabButton.gameObject);
            }

			DivisionTopRanking dTopRanking;
			if(topRanking != null && topRanking.TryGetValue(TOTAL_RANK, out dTopRanking) && dTopRanking != null && dTopRanking.Count > 0)
			{
				var topRankerId = dTopRanking[0].MEMBER_IDX;
				// The profile is fetched for the first entry of the total ranking, and it is shown
				// only if a non-null profile comes back.
				DivisionLeagueService.GetTopRankerProfile(topRankerId, (UserProfileData profile) => 
				{
					if(profile == null)
					{
						return;
					}

					notAvailable.SetActive(false);
					topRankerProfile.gameObject.SetActive(true);
					topRankerProfile.SetUserData(topRankerId, profile);
				});
			}
		}
		else
		{
			for(int i = 0; i < disableObj.Count; i++)
			{
				disableObj[i].gameObject.SetActive(false);
			}
			noneObject.SetActive(true);
			string str = Marlboro.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_NotEnoughResources");
			Toast toast = Toast.Create(str);
			toast.Show();
		}

		// Runs UpdateTime immediately and then every second until the remaining time reaches zero.
		InvokeRepeating("UpdateTime", 0, 1);
	}

	private void UpdateTime()
	{
		var nextRemainTime = MonoSingleton<DivisionLeagueManager>.instance.NextRankingRemainTime;
		if(nextRemainTime > System.TimeSpan.Zero)
		{
            divisionExpireTime.DoRefresh(nextRemainTime.ToString(2));
		}
		else
		{
			// Stops repeating once the league time has run out and shows the restart guide in
			// place of a countdown.
			CancelInvoke("UpdateTime");
			string restartReadyText = Marlboro.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_LeagueRestartReadyGuide");
            divisionExpireTime.DoRefresh(restartReadyText);
		}
	}

	private bool InitRankingData() // 초기화 함수
	{
		curRanking = MonoSingleton<DivisionLeagueManager>.instance.curRanking;
		topRanking = MonoSingleton<DivisionLeagueManager>.instance.curTopRanking;
		if(!isRankingData)
		{
			return false;
		}

		// The matchable window is MyRank − HIGH to MyRank + LOW, clamped to 1 and to Count; e.g.
		// MyRank 10, HIGH 3, LOW 5, Count 12 gives 7 to 12. The double constants are truncated by
		// the int cast.
		rankerMatchMaxUp = curRanking.MyRank - (int)Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance.Get(Marlboro.Constants.ConstantsType.PVP_MATCHING_RANGE_HIGH);
		rankerMatchMaxUp = rankerMatchMaxUp > 0 ? rankerMatchMaxUp : 1;
		rankerMatchMaxDown = curRanking.MyRank + (int)Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance.Get(Marlboro.Constants.ConstantsType.PVP_MATCHING_RANGE_LOW);
		rankerMatchMaxDown = rankerMatchMaxDown > curRanking.Count ? curRanking.Count :
		 rankerMatchMaxDown; // PVP_MATCHING_RANGE_LOW 보다. 현재 랭커의 수가 적으면? 현재 랭커의 수가 최대임

		tipLable.DoRefresh(rankerMatchMaxUp, rankerMatchMaxDown);

		return true;
	}

	private void SetRewardItem()
	{
		if(rewardItem == null)
		{
			// The reward icon is created once under spawnTarget and reused on later loads.
			rewardItem = GameObjectUtils.AttatchObject<UICommonRewardIcon>(spawnTarget, spawnPrefab);
			if(rewardItem == null)
			{
				return;
			}
		}

		// The reward depends on the current week index, the player's division and the player's
		// rank.
		var rewardItems = Marlboro.Xml.BaseTable<int, Marlboro.DivisionLeague.DivisionLeagueGrade, Marlboro.DivisionLeague.DivisionLeagueContainer, Marlboro.DivisionLeague.DivisionLeagueTable>.Instance.GetRewardItem((int)Constants.CurWeekIdx, curRanking.MyData.DIVISION, curRanking.MyRank);
		if(rewardItems == null || rewardItems.Count == 0)
		{
			return;
		}

		rewardItem.Init(rewardItems);
	}

	private void UIDivisionRanking()
	{
		if(divisionRanking == null || divisionExpireTime == null)
		{
			return;
		}

		divisionRanking.DoRefresh(curRanking.MyRank);
		string curLevel = string.Format("Common_ChampionGradeLevel_{0}", curRanking.MyData.DIVISION);
	}

	private void UIScrollList()
	{
		if(divisionScrollView != null && divisionScrollView.gameObject.activeInHierarchy)
		{
			// The division list is built only while its scroll view is active in the hierarchy.
			divisionScrollView.Initialization(curRanking.Count, OnChangeIndexDivisionRanking);
		}

		if(TotalScrollView != null && isTotalRankingData)
		{
			DivisionTopRanking dTopRanking = topRanking[TOTAL_RANK];
			TotalScrollView.Initialization(dTopRanking.Count, OnChangeIndexTotalRanking);

			DivisionTopRankingProfileData dTopRankingMy = MonoSingleton<DivisionLeagueManager>.instance.myTopRanking;
			if(dTopRankingMy != null)
			{			
				myListItem.SetChangeRankSprite(dTopRankingMy.YESTERDAY_RANK, dTopRankingMy.TODAY_RANK, MonoSingleton<DivisionLeagueManager>.instance.TopRankCount);
				myListItem.InitListItem(this, dTopRankingMy);
			}
            else
            {
                // With no personal top-ranking entry, the player row gets 0 for both ranks and a
                // null profile.
                myListItem.SetChangeRankSprite(0, 0, MonoSingleton<DivisionLeagueManager>.instance.TopRankCount);
                myListItem.InitListItem(this, dTopRankingMy);
            }
		}
		else
		{
			string str = Marlboro.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(Constants.ToastId.Popup_ChampionLeagueRank_TotalRank_RankingNoneGuide.ToString());
			Toast toast = Toast.Create(str);
			toast.Show();
		}
	}

	void OnChangeIndexDivisionRanking(UIRecyclingListItem item, int index)
	{
		if(item == null || item.target == null)
		{
			return;
		}

		UILeaderBoardListItem itemHelper = item.target.GetComponent<UILeaderBoardListItem>();
		// index is zero-based, so the row's rank is index + 1 and the player's own row is
		// recognised by equal rank.
		TCRankingProfile curProfile = DivisionLeagueManager.TranslateRankingProfile(index + 1, curRanking[index]);
		bool bMatchMakingRanking = false;
		bool bMatchProtectState = false;
		if(curRanking.MyRank != curProfile.Rank)
		{
			itemHelper.MyListItem(false);
			if(rankerMatchMaxUp <= curProfile.Rank && curProfile.Rank <= rankerMatchMaxDown) // 매칭이 가능한 랭킹인지?
			{
				bMatchMakingRanking = true;

				var profile = curRanking[index];
				// NOTICE : 프로텍트 상태를 표시해줌.
				if(profile.LastSessionUpdateTime.AddMinutes(LOGOUT_EXPIRED_TIEM) > DateTime.UtcNow
				   || DateTime.UtcNow < profile.ExpireSuperProtect
				   || profile.SCORE <= DECREASE_PROTECT_HANDLER
				   || MonoSingleton<RevengeMatchManager>.instance.isTodayAttacked(profile.MEMBER_IDX, eModeType.PVP_DIVISION))
				{
					bMatchProtectState = true;
				}
			}
		}
		else
		{
			itemHelper.MyListItem(true);
		}

		itemHelper.InitListItem(curProfile, this, bMatchMakingRanking, bMatchProtectState);
	}

	void OnChangeIndexTotalRanking(UIRecyclingListItem item, int index)
	{
		if(item == null || item.target == null || !isTotalRankingData)
			return;

		UILeaderBoardListItem itemHelper = item.target.GetComponent<UILeaderBoardListItem>();
		DivisionTopRanking dTopRanking = topRanking[TOTAL_RANK];

		if(dTopRanking == null || itemHelper == null)
		{
			return;
		}

		// The player's row is detected by member index, because total ranking rows carry no rank
		// comparison here.
		if(dTopRanking.MyData != null && dTopRanking[index].MEMBER_IDX == dTopRanking.MyData.MEMBER_IDX)
		{
			itemHelper.MyListItem(true);
		}
		else
		{
			itemHelper.MyListItem(false);
		}

		itemHelper.InitListItem(this, dTopRanking[index]);
		itemHelper.SetChangeRankSprite(dTopRanking[index].YESTERDAY_RANK, dTopRanking[index].TODAY_RANK, MonoSingleton<DivisionLeagueManager>.instance.TopRankCount);
	}

	private long selectedMemberIdx;
	int GetSelectIndex()
	{
		if(selectedMemberIdx > 0)
		{
			for(int i = 0; i < curRanking.Count; i++)
			{
				if(curRanking[i].MEMBER_IDX == selectedMemberIdx)
				{
					// Returns the row one above the target so the target is not pinned to the top
					// edge; without a selected member, MyRank − 2 is the row above the player,
					// e.g. rank 5 gives index 3 (rank 4).
					return i - 1;
				}
			}
		}

		return curRanking.MyRank - 2;
	}

	private void RepositionDivisionListItem()
	{
		if(selectedMemberIdx > 0)
		{
			int selectIndex = GetSelectIndex();
			if(selectIndex < 0)
			{
				selectIndex = 0;
			}

			// After scrolling, RestrictWithinBounds pulls the list back inside its limits, and the
			// selection is cleared so it is only used once.
			divisionScrollView.AutoScroll(selectIndex, float.MaxValue, () =>
			{
				divisionScrollView.RestrictWithinBounds(true);
			});
			selectedMemberIdx = -1;
		}
		else if(curRanking.MyRank == 1)
		{
			// Ranks 1 and 2 are handled separately because MyRank − 2 would be −1 or 0.
			divisionScrollView.ResetPosition();
		}
		else if(curRanking.MyRank == 2)
		{
			divisionScrollView.AutoScroll(0, float.MaxValue, () =>
			{
				divisionScrollView.RestrictWithinBounds(true);
			});
		}
		else
		{
			divisionScrollView.AutoScroll(GetSelectIndex(), float.MaxValue, () =>
			{
				divisionScrollView.RestrictWithinBounds(true);
			});
		}
	}

	private void RepositionTotalListItem()
	{
		DivisionTopRanking dTopRanking = topRanking[TOTAL_RANK];
		if(selectedMemberIdx > 0)
		{
			int selectedIndex = 0;
			if(selectedMemberIdx > 0)
			{
				// Without a break a later match overwrites an earlier one; a match at index 0
				// gives −1 and a reset, and no match leaves 0.
				for(int i = 0; i < dTopRanking.Count; i++)
				{
					if(dTopRanking[i].MEMBER_IDX == selectedMemberIdx)
					{
						selectedIndex = i - 1;
					}
				}
			}

			if(selectedIndex < 0)
			{
				TotalScrollView.ResetPosition();
			}
			else
			{
				TotalScrollView.AutoScroll(selectedIndex, float.MaxValue, () =>
				{
					TotalScrollView.RestrictWithinBounds(true);
				});
			}

			selectedMemberIdx = -1;
		}
		else
		{
			TotalScrollView.ResetPosition();
		}
	}

	public void OnClickTabButton(object value)
	{
		GameObject go = (GameObject)value;
		UITabButton pTabButton = go.GetComponent<UITabButton>();
		if(pTabButton == null)
		{
			return;
		}

		// Both tabs are cleared first, so toggling the pressed tab always checks it.
		divisionTabButton.isChecked = false;
		totalTabButton.isChecked = false;

		pTabButton.isChecked = !pTabButton.isChecked;

		preTabObject = value as GameObject;
		// If the division tab is pressed without division data, control falls to the total branch
		// and repositions the total list when that data exists.
		if(pTabButton.tabID == (int)TabID.Division_Tab && isRankingData)
		{
			RepositionDivisionListItem();
		}
		else if(isTotalRankingData)
		{
			RepositionTotalListItem();
		}
	}

	public void OnClickWeeklyRewardBtn()
	{
		MonoSingleton<UIPopupManager>.instance.ShowPopup(new PopupInfo("WeeklyRewardPopup"));
	}

	public void OnClickHome(long memberIdx)
	{
		if(memberIdx != -1)
		{
			// Remembered so that, when the profile panel returns with "IS_BACK", the lists scroll
			// to this member; −1 is ignored.
			selectedMemberIdx = memberIdx;
			UIPanelManager.ShowProfilePanel(memberIdx);
		}
	}
}

/*
 * Keeps the player's division league state: the current ranking, last week's ranking with its
 * rewards and award list, and the top ranking. Each load goes through DivisionLeagueService and
 * overwrites the cached fields only when the result is successful. Tier changes are found when
 * RefreshRankingList swaps in a new ranking: it stores the difference in tierDelta and raises
 * DivisionChanged, and tierDelta is cleared once the tier popup is confirmed or the manager is
 * reset. myPrevRanking keeps a snapshot of the player's own rank from before the latest refresh,
 * and profile edits are copied into every cached record of the player.
 */
using System.Collections.Generic;
using Marlboro.DivisionLeague;
using Marlboro.Xml;
using MaldivesUnity;
using MaldivesUnity.Util;

public class DivisionLeagueManager : MonoSingleton<DivisionLeagueManager>
{
    public delegate void OnDivisionLeagueLoadResult(MaldivesResult result);
    public delegate void OnResultDivisionLeague(MaldivesResult result);
	/// <summary>
	/// Returned by GetRank when the chosen ranking is not loaded or holds no entry for the member.
	/// </summary>
	public static readonly int InvalidRank = -1;

    private List<DivisionLeagueAwardData> _awardDataList;
    private List<Marlboro.Rewards.RewardItem> _rewardList;
    private int _prevWeekIdx;
    private bool isAlreadyShowAward;

	private DivisionRanking _lastWeekRanking;
	private DivisionRanking _ranking;

	private Dictionary<int, DivisionTopRanking> _topRanking;
	private DivisionTopRankingProfileData _myRankData;
	/// <summary>
	/// Stays -1 until LoadTopRanking succeeds.
	/// </summary>
	private int _topRankCount = -1;

	private readonly string LEAGUE_TEXTURE_PATH = "Textures/league";

	public event System.Action<int, int> DivisionChanged;

	public int TopRankCount { get { return _topRankCount; } }

	#region Properties
	public System.TimeSpan NextRankingRemainTime
	{
		// Time left until the next weekly ranking; the result is negative once UTCNow is past
		// NextWeekDateTime.
		get { return Constants.NextWeekDateTime.Subtract(Constants.UTCNow); }
	}

    public List<Marlboro.Rewards.RewardItem> RewardList { get { return _rewardList; } }
    public List<DivisionLeagueAwardData> AwardList { get { return _awardDataList; } }
    public int PrevWeekIdx { get { return _prevWeekIdx; } }
    public bool IsLeagueReset { get { return BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.isRankingReset((int)Constants.CurWeekIdx); } }
    /// <summary>
    /// Turns false for good once GetLeagueClosedPopupIntent hands out the popup data;
    /// ShowLastWeekPopupInfo does not set the shown flag.
    /// </summary>
    public bool IsPossiblePrevAward { get { return _lastWeekRanking != null && _rewardList != null && !isAlreadyShowAward; } }
	public DivisionRanking curRanking
	{
		get { return _ranking; }
		private set { _ranking = value; }
	}
	public bool IsEnterDivision { get { return _ranking != null && _ranking.MyData != null;	} }
	public Dictionary<int, DivisionTopRanking> curTopRanking { get { return _topRanking; } }
	public DivisionTopRankingProfileData myTopRanking { get { return _myRankData; } }
	public DivisionRanking prevRanking { get { return _lastWeekRanking; } }
	public int myTierGrade { get { return curRanking != null ? curRanking.Tier : 0; } }

	public bool isBlindMatchOn { get; private set; }

	#endregion

	#region ITierChangeNotify
	/// <summary>
	/// Null until a tier change is seen, then curTier minus prevTier: moving from tier 3 to tier 5
	/// stores 2.
	/// </summary>
	private int? tierDelta;
	public string myTierImage
	{
		get
		{
			// Appends the grade to the path, so grade 2 gives "Textures/league2" and a missing
			// ranking gives "Textures/league0".
			string img = LEAGUE_TEXTURE_PATH + myTierGrade ;
			return img;
		}
	}

	public bool NotifyTierChange { get { return tierDelta != null && tierDelta != 0; } }
	#endregion

	#region public
	public override void Init()
	{
		LoadRanking (null);
        LoadLastWeekLeague(null);
	}

	/// <summary>
	/// Expects a DIVISION_RANKING entry in the intent. myPrevRanking is seeded from the same data
	/// before RefreshRankingList, so the previous and current rank agree until the next refresh.
	/// This path uses the supplied ranking and does not call LoadRanking.
	/// </summary>
	public override void Init(Intent it)
    {
        MarketingToolManager.instance.AddListener(this);

		DivisionRanking divisionRanking = it["DIVISION_RANKING"] as DivisionRanking;
		myPrevRanking = new KeyValuePair<int, DivisionRankingProfileData>(divisionRanking.MyRank, divisionRanking.MyData);
		RefreshRankingList(divisionRanking);

		if(it.Contains("BLINDMATCH_ON"))
		{
			isBlindMatchOn = (bool)it["BLINDMATCH_ON"];
		}
		else
		{
			// Blind match defaults to on when the intent does not carry the flag.
			isBlindMatchOn = true;
		}

		LoadTopRanking();
        LoadLastWeekLeague(null);
    }

	public KeyValuePair<int, DivisionRankingProfileData> myPrevRanking { get; private set; }

	public void LoadLastWeekLeague(OnDivisionLeagueLoadResult loadResult = null)
	{
		LoadPrevReward((
			delegate(MaldivesResult result, List<Marlboro.Rewards.RewardItem> rewardList, DivisionRanking prevRankList, List<DivisionLeagueAwardData> awardDataList, int prevWeekIdx) 
			{
				// Fields are replaced and loadResult is called only on success, so a caller
				// passing a callback hears nothing when the load fails.
				if (result.isSuccess){
				_awardDataList = awardDataList;
				_lastWeekRanking = prevRankList;
				_rewardList = rewardList;
				_prevWeekIdx = prevWeekIdx;
				if( loadResult != null)
					loadResult(result);
				}
			}));
	}

    public void ShowLastWeekPopupInfo()
    {
        if (_lastWeekRanking == null || _rewardList == null)
            return;

        Intent intent = new Intent();
        intent["DIVISION_RANKING"] = _lastWeekRanking;
        intent["DIVISION_REWARD"] = _rewardList;

        UIPopupUtil.ShowPopup("LeagueClosedPopup", intent, true);
    }
    public Intent GetLeagueClosedPopupIntent()
    {
        if (_lastWeekRanking == null || _rewardList == null)
            return null;

        // Marks the award as shown, which makes IsPossiblePrevAward false.
        isAlreadyShowAward = true;

        Intent intent = new Intent();
        intent["DIVISION_RANKING"] = _lastWeekRanking;
        intent["DIVISION_REWARD"] = _rewardList;
        return intent;
    }

    public void ShowTierChangePopup()
    {
        Intent intent = new Intent();
        // Call only when NotifyTierChange is true; reading Value on a null tierDelta throws
        // InvalidOperationException.
        intent["CASE"] = tierDelta.Value;
        // Confirming clears tierDelta through OnTierChangeNotify, which turns NotifyTierChange
        // off.
        intent.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", OnTierChangeNotify);
        UIPopupUtil.ShowPopup("BoxGradePopup", intent, true);
    }

    public void ShowWeekChangePopup()
    {
		string title = BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_LeagueResetGuide_Title");
		string content = BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_LeagueResetGuide_Desc");
        UIPopupUtil.ShowCommonPopup(title, content, true, delegate
        {
            MaldivesUnityController.Instance.Restart();
        });
    }

    /// <summary>
    /// Returns false when the data is null or has no CHANGE_WEEKIDX entry.
    /// </summary>
    public static bool IsWeekChange(MaldivesUnity.LitJson.JsonData data)
    {
        bool result = false;
        if (data != null && data.ContainsKey("CHANGE_WEEKIDX"))
        {
            result = (bool)data["CHANGE_WEEKIDX"];
        }
        return result;
    }

    private void OnTierChangeNotify()
    {
        tierDelta = null;
    }

	public static TCRankingProfile TranslateRankingProfile(int ranking, DivisionRankingProfileData data)
	{
		TCRankingProfile profile = new TCRankingProfile
		{
			RankType = RankingType.DIVISION_LEAGUE
			, Country = data.COUNTRY
			, DisplayName = data.USER_NAME
			, Rank = ranking
			, Score = data.SCORE
			, ThumbnailUrl = data.THUMBNAIL_URL
			, MemberIdx = data.MEMBER_IDX
		};
		return profile;
	}

	/// <summary>
	/// On success myPrevRanking takes the player's rank from the ranking being replaced, and from
	/// the new one on the first load. curRanking is assigned directly, not through
	/// RefreshRankingList, so tierDelta and DivisionChanged are not touched here. The callback runs
	/// whether or not the load succeeded.
	/// </summary>
	public void LoadRanking(OnResultDivisionLeague result = null)
	{
		DivisionLeagueService.LoadDivisionLeague(
			delegate(MaldivesResult load_result, DivisionRanking divisionRanking)
			{
				if (load_result.isSuccess)
				{
					if (_ranking != null)
					{
						myPrevRanking = new KeyValuePair<int, DivisionRankingProfileData>(_ranking.MyRank, _ranking.MyData);
					}
					else
					{
						myPrevRanking = new KeyValuePair<int, DivisionRankingProfileData>(divisionRanking.MyRank, divisionRanking.MyData);	
					}
					
					curRanking = divisionRanking;
				}

				if (result != null)
					result(load_result);
			});
	}

	//랭킹화면에서 전체 갱신요청
	public void GetDivisionRankingProfileData(long targetMemberIdx, System.Action OnResult = null)
	{
		// OnResult runs on both success and failure; only a successful result is merged into the
		// current ranking.
		DivisionLeagueService.GetDivisionRankingProfileData(targetMemberIdx, delegate(MaldivesResult result, DivisionRankingProfileData profileData) 
		{ 
			if(result.isSuccess)
			{
				UpdateRanking(profileData); 
			}
            if (OnResult != null)
            {
                OnResult();
            }
        });
	}

	//IngameUsers에서 갱신할경우 너무 느리니 원래있던 curRanking의 유저 정보만 바꾼다.
	public void UpdateRanking(DivisionRankingProfileData profileData)
	{
		if(curRanking != null)
		{
			curRanking.Set(profileData);
		}
	}

	private void LoadTopRanking()
	{
		// On success the player's own top-ranking record, the list and the count are replaced
		// together; nothing is reported back to the caller.
		DivisionLeagueService.LoadDivisionTopRanking((load_result, myRankData, rankingList, rankingTopCount)=>
			{
				if(load_result.isSuccess)
				{
					_myRankData = myRankData;
					_topRanking = rankingList;
					_topRankCount = rankingTopCount;
				}
			});
	}

	public void RefreshMyRanking()
	{
		if(_ranking != null)
			myPrevRanking = new KeyValuePair<int, DivisionRankingProfileData>(_ranking.MyRank, _ranking.MyData);
	}

	public void RefreshRankingList(DivisionRanking newRanking)
	{
		// A null or empty ranking is ignored, so the previous ranking stays current.
		if (newRanking == null || newRanking.Count == 0)
			return;

		DivisionRanking prevRanking = curRanking;
		curRanking = newRanking;
		// No change is reported for the first ranking loaded. Going from tier 4 to tier 3 stores
		// -1 in tierDelta and raises DivisionChanged(4, 3).
		if (prevRanking != null)
		{
			int prevTier = prevRanking.Tier;
			int curTier = curRanking.Tier;
			if (prevTier != curTier)
			{
				tierDelta = curTier - prevTier;
				if (DivisionChanged != null)
					DivisionChanged(prevTier, curTier);
			}
		}
	}

    /// <summary>
    /// 주간 보상 정보
    /// </summary>
    /// <param name="result">retval, json(reward,ranklist)</param>
    public void LoadPrevReward(DivisionLeagueService.OnLoadPrevReward result)
    {
		DivisionLeagueService.LoadPrevReward(result);
    }

	public override void OnReset()
	{
		// Only the current ranking and the pending tier change are cleared; last week's data, the
		// top ranking and myPrevRanking are kept.
		_ranking = null;
		tierDelta = null;
	}

	public DivisionRankingProfileData GetProfileData(long memeberIdx)
	{
		return null;
	}

	public DivisionRankingProfileData GetCurrentRanking(long memberIdx)
	{
		if (curRanking == null)
			return null;

		DivisionRankingProfileData userData = curRanking.Get(memberIdx);
		return userData;
	}

	/// <summary>
	/// Picks last week's ranking or the current one and returns the member's Tierrank from it, or
	/// InvalidRank when either lookup finds nothing.
	/// </summary>
	public int GetRank(long memberIdx, bool isPrevRank)
	{
		DivisionRanking usingRanking = null;
		if (isPrevRank)
			usingRanking = _lastWeekRanking;
		else
			usingRanking = curRanking;
		if (usingRanking == null)
			return InvalidRank;

		DivisionRankingProfileData rankData = usingRanking.Get(memberIdx);
		if(rankData != null)
			return rankData.Tierrank;

		return InvalidRank;
	}

	public string GetRankBackSpriteName(int rank)
	{
		// Rank 3 gives "TCH_CommonGUI_ico_3".
		return string.Format("TCH_CommonGUI_ico_{0}", rank.ToString());
	}

	/// <summary>
	/// Copies the country, thumbnail and name from PCDataManager into the snapshot, the current
	/// ranking and the top-ranking record, skipping any that are not loaded.
	/// </summary>
	public void OnProfileChange()
	{
		if (myPrevRanking.Value != null)
		{
			myPrevRanking.Value.COUNTRY = PCDataManager.instance.Country;
			myPrevRanking.Value.THUMBNAIL_URL = PCDataManager.instance.ThumbnailUrl;
			myPrevRanking.Value.USER_NAME = PCDataManager.instance.userName;
		}

		if (curRanking != null && curRanking.MyData != null)
		{
			DivisionRankingProfileData myData = curRanking.MyData;
			myData.COUNTRY = PCDataManager.instance.Country;
			myData.THUMBNAIL_URL = PCDataManager.instance.ThumbnailUrl;
			myData.USER_NAME = PCDataManager.instance.userName;
		}

		if(myTopRanking != null)
		{
			myTopRanking.COUNTRY = PCDataManager.instance.Country;
			myTopRanking.THUMBNAIL_URL = PCDataManager.instance.ThumbnailUrl;
			myTopRanking.USER_NAME = PCDataManager.instance.userName;
		}
	}

    /// <summary>
    /// Gives null and false when the award list is not loaded or has no entry for the member;
    /// otherwise returns the first entry with a matching MemberIdx.
    /// </summary>
    public bool FindAwardData(long idx, out DivisionLeagueAwardData data)
    {
        if (AwardList == null)
        {
            data = null;
            return false;
        }

        data = AwardList.Find(o => o.MemberIdx == idx);
        return data != null;
    }

	#endregion
}

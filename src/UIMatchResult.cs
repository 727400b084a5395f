/*
 * Shows the end-of-match result screen. HandleContext reads the trophy count, gold, star change,
 * reward list and server MatchResult from the incoming Intent. OnEnter then loads the grade table,
 * works out the tier change and grade, lets ResultUI set up the widgets for the current match
 * type, plays win or lose idle animations and checks whether an ad is ready. ResultUI starts the
 * StartPresentation coroutine, which reveals the grade, info and experience in timed steps and
 * waits on popups by polling presentationPause until a popup callback clears it. Every step is
 * paced by the shared duration field, and a key press sets it to zero so the remaining steps
 * finish almost at once.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Champion.UI;
using Champion.SceneManagement;
using Champion.Advertisement;
using Marlboro;
using Marlboro.MatchRound;
using Marlboro.Xml;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Achievement;
using Marlboro.Level;
using Marlboro.Box;
using System.Collections.Generic;
using System.Collections;
using MaldivesUnity;

/// <summary>
/// Back only advances the screen after OnNextButtonShow has set canBack and while no popup is open;
/// it then runs the same path as the Next flow.
/// </summary>
public class UIMatchResult : UIPanelActivity, Champion.IBackable
{
	[SerializeField]
	public UISprite gradeSprite;

	[SerializeField]
    protected UISlider expSlider;

	[SerializeField]
	protected UILabel expDeltaPoint;

	[SerializeField]
	protected GameObject spritePlayerWin;

	[SerializeField]
	protected GameObject spritePlayerLose;

	[SerializeField]
	protected GameObject spriteEnemyWin;

	[SerializeField]
	protected GameObject spriteEnemyLose;

	[SerializeField]
	protected UITexture playerThumbnail;

	[SerializeField]
	protected UITexture enemyThumbnail;

	[SerializeField]
	protected UISprite playerFlag;

	[SerializeField]
	protected UISprite enemyFlag;

	[SerializeField]
	protected UILabel levelLabel;

	[SerializeField]
	protected GameObject infoObj;

	[SerializeField]
	protected GameObject expObjects;


	[Header("[Reward Object]")]
	[SerializeField]
	protected UILabel winningPoint;
	[SerializeField]
	protected GameObject winningPointObject;
	[SerializeField]
	protected GameObject boxObject;
	[SerializeField]
	protected UITexture rewardTierBox;
	[SerializeField]
	protected UILabel _labelTierGrade;
	[SerializeField]
	protected GameObject rewardGold;
	[SerializeField]
	protected GameObject starObject;
	[SerializeField]
	protected UILabel starLabel;
	[SerializeField]
	protected UILabel pGold_Label;
	[SerializeField]
	protected GameObject missionRewardObject;
	[SerializeField]
	protected UITexture missionRewardTexture;
	[SerializeField]
	protected UILabel missionRewardLabel;

	[SerializeField]
	protected GameObject rewardObject;

	[SerializeField]
	protected GameObject commonRewardObject;
	[SerializeField]
	protected UIArcadeRewardContainer commonRewards;
	[SerializeField]
	protected List<UICommonRewardIcon> listReward;

	[Header("[Notify Object]")]
	[SerializeField]
	private UIResultNotify notify;
	[SerializeField]
	private UIResultNotify arcadeNotify;

	[Space(20.0f)]
	[SerializeField]
    protected UIImageButton NextButton;

	[SerializeField]
	protected UILabel endTimeLabel;

	[SerializeField]
	protected UIScoringNaturalNumber scoringExp;

	[SerializeField]
	protected UIGrid grid;

	[SerializeField]
	protected UIGrid arcadeGrid;

	#region Animation
	[Header(@"Animation")]
	[SerializeField]
	private string[] animWinPC;
	[SerializeField]
	private string[] animWinNPC;
	[SerializeField]
	private string[] animLosePC;
	[SerializeField]
	private string[] animLoseNPC;
	[SerializeField]
	protected float globalDuration = 0.5f;
	/// <summary>
	/// Per-step wait used by StartPresentation and the exp tweens. OnEnter resets it to
	/// globalDuration, Update sets it to 0 on any key press, and OnLevelUpOKClick restores it from
	/// cachedDuration.
	/// </summary>
	protected float duration;
	/// <summary>
	/// Update only tests this handle for null to decide whether key presses should skip ahead.
	/// </summary>
	protected Coroutine resentationCoroutine;
	/// <summary>
	/// Gate polled every frame by StartPresentation. It is set before a popup is shown and cleared
	/// by that popup's OK callback, or cleared at once when the popup is skipped.
	/// </summary>
	protected bool presentationPause;
	/// <summary>
	/// Copy of duration taken just before the level-up popup. Restoring it on OK means key presses
	/// made while dismissing the popup do not count as a skip.
	/// </summary>
	protected float cachedDuration;
	#endregion

	#region Advertisement
	[Header("Advertisement")]
	[SerializeField]
	private UICustomButton buttonAd;

	[SerializeField]
	private string adEffectName;

	[SerializeField]
	private GameObject adEffectTarget;

	[SerializeField]
	private string scoringAudioName;

	[SerializeField]
	private float bonusScoringSpeed = 0.1f;

	[SerializeField]
	private float bonusScoringDurationMax = 2f;
	#endregion

	protected MatchResult matchResult;
	/// <summary>
	/// Difference in TierKey between the tier for the current trophy count and the tier before this
	/// match's star change. 0 means both counts fall in the same tier, and the value is left
	/// unchanged when either tier lookup returns null.
	/// </summary>
	private int changeRewardCase;
	private int trophy;
	private long gold;
	private int rewardStar;
	private List<RewardItem> rewards;
	private MatchResultGrade _matchResultGrade;
	private MatchResultGradeData[] _recordRankTable;
	private bool _isRevengeMatchResult;
	private EffectObject effect;
	private bool canBack = false;
	public float actionDuration = 0.3f;
	private int missionRewardValue;
	/// <summary>
	/// When true, the winning bonus popup is not shown and the presentation continues straight
	/// away.
	/// </summary>
	public bool MatchRewardPopupSkip = true;

	public MatchResultGradeData[] RankTable { get { return _recordRankTable; } }

	/// <summary>
	/// Reads the values stored by the screen that opened this panel. The revenge flag only chooses
	/// nextGameState in StartPresentation. rewards is replaced only when the "rewards" entry is a
	/// List&lt;GameItemReward&gt;, each element cast to RewardItem; otherwise it keeps its previous
	/// content.
	/// </summary>
	public override void HandleContext(Intent it)
	{
		var matchMode = it.GetValue<GameType>("_prevGameMode");

		_isRevengeMatchResult = matchMode == GameType.RevengeFightMode; 

		trophy = it.GetValue<int>("trophy");
		matchResult = it["SetMatchResultData"] as MatchResult;
		gold = it.GetValue<long>("plunGold");
		rewardStar = it.GetValue<int>("changedLeaderScore");

		var rewardList = it["rewards"] as List<GameItemReward>;
		if (rewardList != null)
		{
			rewards = rewardList.Cast<RewardItem>().ToList();
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();

		duration = globalDuration;

		presentationPause = false;

		// Holds one row fewer than the enum has members, fetched by keys starting at 0. For
		// example, with 6 grade members, rows for keys 0 to 4 are loaded.
		_recordRankTable = new MatchResultGradeData[EnumUtil<MatchResultGrade>.Instance.EnumCount - 1];

		for (var i = 0; i < _recordRankTable.Length; ++i)
		{
			_recordRankTable[i] = BaseTable<int, MatchResultGradeData, MatchResultGradeContainer, MatchResultGradeTable>
				.Instance
				.GetItem(i);
		}

		// Must run before ResultUI, because ResultUI and the presentation read _matchResultGrade
		// and changeRewardCase.
		ApplyMatchResultData();

		ResultUI();

		ApplyAnimation();

		InitAd();
		
		if (scoringExp != null)
		{
			// The formatter is installed after ResultUI, but the animated exp steps in
			// StartPresentation only start after its first 0.6 second wait, so they already use
			// it.
			scoringExp.formatFunc = OnScoringExp;
		}
		
		// Only OnNextButtonShow turns this on, so Back is refused for every new result screen
		// until then.
		canBack = false;
	}

	private void InitAd()
	{
		if (buttonAd == null)
		{
			return;
		}
		
		// The ad button appears only when the mission manager reports an ad ready. The show action
		// is then logged and the pending ad is tagged as MissionBonus.
		var isAdReady = MonoSingleton<SuperrichMissionManager>.instance.IsAdReady();
		buttonAd.gameObject.SetActive(isAdReady);

		if (isAdReady)
		{
			LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "MissionBonus");
			MonoSingleton<AdManager>.instance.curAdName = "MissionBonus";
		}
	}

	public override void OnExit()
	{
		// Clears match data and resets opponent and mission state in the managers, then removes
		// any ad effect, before the base exit runs.
		matchResult = null;
		
		if (resentationCoroutine != null)
		{
			resentationCoroutine = null;
		}
		
		MonoSingleton<GameManager>.instance.ResetOpponentData();
		MonoSingleton<SuperrichMissionManager>.instance.ResetMission();
		DestroyAdEffect();
		
		base.OnExit();
	}

	/// <summary>
	/// Only exact values 1, 2 and 3 get st, nd and rd. For example, 11 and 22 both fall to the
	/// default and give "th".
	/// </summary>
	private string getRankSurfix(int rank)
	{
		switch (rank)
		{
			case 1: return "st";
			case 2: return "nd";
			case 3: return "rd";
			default: return "th";
		}
	}

	public override void Refresh()
	{
	}

	protected void ApplyMatchResultData()
	{
		// Compares the tier for the trophy count now with the tier for the count before the star
		// change. For example, trophy 120 with rewardStar 30 compares the tiers for 120 and 90.
		var curTierData = BaseTable<int, TierData, TierContainer, TierTable>.Instance.GetBoxData(trophy);
		var lastTierData = BaseTable<int, TierData, TierContainer, TierTable>.Instance.GetBoxData(trophy - rewardStar);

		if (curTierData != null && lastTierData != null)
		{
			changeRewardCase = curTierData.TierKey - lastTierData.TierKey;
		}

		// StartPresentation calls GetMatchResultGrade again on its own for the share-popup check.
		_matchResultGrade = GameLogicFunc.GetMatchResultGrade();
	}

	private void ApplyAnimation()
	{
		string playerAnim, enemyAnim;
		// The player gets a win clip and the enemy a lose clip, or the reverse. An empty or
		// missing clip list leaves that character's current animation alone.
		if (MonoSingleton<GameManager>.instance.isPlayerWin)
		{
			playerAnim = GetRandom(animWinPC);
			enemyAnim = GetRandom(animLoseNPC);
		}
		else
		{
			playerAnim = GetRandom(animLosePC);
			enemyAnim = GetRandom(animWinNPC);
		}

		if (!string.IsNullOrEmpty(playerAnim))
		{
			GameManager.player.Idle(playerAnim);
		}

		if (!string.IsNullOrEmpty(enemyAnim))
		{
			GameManager.enemy.Idle(enemyAnim);
		}
	}

	/// <summary>
	/// Returns null for a null or empty array and the only element when there is one. Otherwise it
	/// picks uniformly: int Random.Range excludes the upper bound, so the index is 0 to Length-1.
	/// </summary>
	private string GetRandom(string[] items)
	{
		if (items == null || items.Length == 0)
		{
			return null;
		}
		else if (items.Length > 1)
		{
			var index = UnityEngine.Random.Range(0, items.Length);

			return items[index];
		}

		return items[0];
	}

	private void ResultUI()
	{
		// Hides every reward widget and clears both notices first, so each match type below only
		// turns on the widgets it fills.
		SetActiveUI(false);

		switch (MonoSingleton<GameManager>.instance.matchType)
		{
			// Arcade builds its rewards from completable achievements, while HEIST shows the list
			// passed in the Intent. CRUSADE, DAILY and PVP use the reward panel with different
			// subsets of star, gold, box and point widgets.
			case MatchType.ARCADE:
				ArcadeRewards();
				ExpUI();
				ArcadeNotify();
				commonRewardObject.SetActive(true);
				SetThumbnailImage(true, MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
				SetFlagImage(true, MonoSingleton<PCDataManager>.instance.Country);
				break;

			case MatchType.CRUSADE:
				MissionUI();
				GoldUI();
				StarUI();
				TimeBoxUI();
				WinningPointUI();
				ExpUI();

				rewardObject.SetActive(true);
				SetThumbnailImage(true, MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
				SetFlagImage(true, MonoSingleton<PCDataManager>.instance.Country);
				break;

			case MatchType.DAILY:
				StarUI();
				WinningPointUI();
				ExpUI();

				rewardObject.SetActive(true);
				SetThumbnailImage(true, MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
				SetFlagImage(true, MonoSingleton<PCDataManager>.instance.Country);
				break;

			case MatchType.HEIST:
				Rewards();

				commonRewardObject.SetActive(true);
				SetThumbnailImage(true, MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
				SetFlagImage(true, MonoSingleton<PCDataManager>.instance.Country);
				break;
			case MatchType.PHOTO:
				// A photo match shows the player's own picture and flag only when the player used
				// their own character; otherwise both are cleared.
				if (MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter)
				{
					SetThumbnailImage(true, MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
					SetFlagImage(true, MonoSingleton<PCDataManager>.instance.Country);
				}
				else
				{
					SetThumbnailImage(true, string.Empty);
					SetFlagImage(true, string.Empty);
				}
				break;
			case MatchType.PVP:
				StarUI();
				ExpUI();
				
				rewardObject.SetActive(true);
				SetThumbnailImage(true, MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
				SetFlagImage(true, MonoSingleton<PCDataManager>.instance.Country);
				break;
			default:
				break;
		}

		// The coroutine runs synchronously up to its first yield. It hides the grade sprite, info,
		// exp objects and Next button and shows the win/lose text before the grade is applied
		// below.
		resentationCoroutine = StartCoroutine("StartPresentation");

		gradeSprite.SetMatchResultGrade(_matchResultGrade);

		SetThumbnailImage(false, GetOpponentProfileImage());
		SetFlagImage(false, GetOpponentCountry());

		// Lays out both grids again after the active states above were changed.
		arcadeGrid.Reposition();
		grid.Reposition();
	}

	/// <summary>
	/// Walks achievement types from FINAL_BOSS down to the one matching the grade, inclusive. It
	/// collects packages only for achievements the server marks as completable, and skips a type
	/// with no data, no server entry or no package. For example, a grade two steps below FINAL_BOSS
	/// checks three types.
	/// </summary>
	private void ArcadeRewards()
	{
		NpcCharacterData npcData = MonoSingleton<Npc>.instance.selected;
		AchievementType achievement = ArcadeRewardData.GetAchievementTypeFromResultGrade(_matchResultGrade);

		List<RewardItem> rewardItems = new List<RewardItem>();

		for (AchievementType type = AchievementType.FINAL_BOSS; type >= achievement; --type)
		{
			AchievementData achievementData = ArcadeRewardData.GetAchievementData(npcData.npcID, (int)type);
			if (achievementData == null)
			{
				continue;
			}

			Achievement serverAchievement = MonoSingleton<AchievementManager>.instance.GetAutoReceiveAchievement(achievementData.AchievementID);
			if (serverAchievement == null || !serverAchievement.canComplete)
			{
				continue;
			}

			List<RewardItem> npcReward = ArcadeRewardData.GetRewardPackageData(npcData.npcID, (int)type);
			if (npcReward == null)
			{
				continue;
			}

			rewardItems.AddRange(npcReward);
		}

		if (commonRewards != null)
		{
			commonRewards.Set(rewardItems);
			commonRewards.Play();
		}
	}

	private void Rewards()
	{
		if (commonRewards != null)
		{
			commonRewards.Set(rewards);
			commonRewards.Play();
		}
	}

	/// <summary>
	/// With no server data, shows the stored level and fills the gauge with the stored experience.
	/// With a LEVELUP_RESULT, it sets the gauge at the previous level's experience as the starting
	/// point for the animation in StartPresentation.
	/// </summary>
	private void ExpUI()
	{
		if (matchResult == null)
		{
			var curLevel = MonoSingleton<PCDataManager>.instance.level;
			UpdateLevelLabel(curLevel);

			var nextLevel = MonoSingleton<Constants>.instance.LevelTable[curLevel];
			if (nextLevel != null)
			{
				scoringExp.Init(MonoSingleton<PCDataManager>.instance.experience, 0L, nextLevel.requireExp);
				scoringExp.Play(MonoSingleton<PCDataManager>.instance.experience, duration);
			}
			

			return;
		}

		if (matchResult.LEVELUP_RESULT != null)
		{
			UpdateLevelLabel(matchResult.LEVELUP_RESULT.PREV_LEVEL);

			var prevLevel = matchResult.LEVELUP_RESULT.PREV_LEVEL;
			var prevExp = matchResult.LEVELUP_RESULT.PREV_CEXP;

			long maxExp = 1L;

			// The gauge maximum is the requirement of the next level, so prevLevel 7 reads entry
			// 8. With no entry, both values become 1, so the gauge shows full.
			var levelInfo = MonoSingleton<Constants>.instance.LevelTable[(short)(prevLevel + 1)];
			if (levelInfo != null)
			{
				maxExp = levelInfo.requireExp;
			}
			else
			{
				prevExp = 1L;
				maxExp = 1L;
			}

			if (scoringExp != null)
			{
				scoringExp.Init(prevExp, 0L, maxExp);

				// The label is blanked until the scoring animation writes its own text.
				if (scoringExp.GetComponentInChildren<UILabel>() != null)
				{
					scoringExp.GetComponentInChildren<UILabel>().text = string.Empty;
				}
			}
			else
			{
				// Without the scoring widget, the plain slider takes the clamped ratio. For
				// example, 300 of 1200 gives 0.25.
				expSlider.value = Mathf.Clamp01((float)prevExp / maxExp);
			}
		}

		// matchResult is known to be non-null here because the null case returned above.
		expDeltaPoint.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_MatchResult_TakeExpValue", matchResult.ACQUIRE_EXP.ToString());
	}

	private void GoldUI()
	{
		// The gold label and icon are shown only for a positive amount; zero or negative hides
		// both.
		if (gold > 0L)
		{
			pGold_Label.text = this.gold.ToString();
		}
		else
		{
			rewardGold.SetActive(false);
			pGold_Label.gameObject.SetActive(false);
		}
	}

	private void StarUI()
	{
		// A zero or negative star change hides the star widget and shows the value through the
		// notice with the "reward_star" key instead. A positive change shows the count and clears
		// the notice.
		if (rewardStar <= 0)
		{
			starObject.gameObject.SetActive(false);
			notify.SetUI(true, rewardStar.ToString(), "reward_star");
		}
		else
		{
			starLabel.text = rewardStar.ToString();
			starObject.gameObject.SetActive(true);
			notify.SetUI(false, string.Empty, string.Empty);
		}
	}

	private void MissionUI()
	{
		if (missionRewardObject == null)
		{
			return;
		}

		// The mission reward appears only when a mission is active and succeeded. Its value is
		// kept in missionRewardValue as the base for the ad bonus count-up.
		if (MonoSingleton<SuperrichMissionManager>.instance.isMissionActive && MonoSingleton<SuperrichMissionManager>.instance.IsSuccess())
		{
			var reward = MonoSingleton<SuperrichMissionManager>.instance.GetReward();

			missionRewardObject.SetActive(true);
			missionRewardValue = reward.VALUE;
			
			missionRewardLabel.text = reward.VALUE.ToString();
			missionRewardTexture.Set(reward);
		}
		else
		{
			missionRewardObject.SetActive(false);
		}
	}

	private void TimeBoxUI()
	{
		var timeBoxID = TimeBoxService.resultTimeBoxID;

		// A positive id shows that box's image and tier name. Otherwise the box and the gold
		// widget are both hidden; in CRUSADE this runs after GoldUI, so it hides gold even when
		// GoldUI showed it.
		if (timeBoxID > 0)
		{
			var data = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(timeBoxID);
			boxObject.SetActive(true);
			rewardTierBox.SetTexture(data.BoxImage);
			_labelTierGrade.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.BoxTier);
		}
		else
		{
			boxObject.SetActive(false);
			rewardGold.SetActive(false);
		}
	}

	private void WinningPointUI()
	{
		var leftStamina = MonoSingleton<PCDataManager>.instance.CurrentStamina;
		var beforeWinngPoint = TimeBoxService.beforeWinningPoint;

		// Points are shown only on a win, when the earlier point count is below REWARD_POINT_MAX
		// and stamina remains. The value comes from the grade.
		if (MonoSingleton<GameManager>.instance.isPlayerWin &&
		    beforeWinngPoint != UIWinningReward.REWARD_POINT_MAX &&
		    leftStamina > 0)
		{
			var score = MonoSingleton<Constants>.instance.GetMatchResultGradeValue(_matchResultGrade);
			winningPointObject.SetActive(true);
			winningPoint.text = score.ToString();
		}
		else
		{
			winningPointObject.SetActive(false);
		}
	}

	private void ArcadeNotify()
	{
		// The arcade notice is shown only when isSomeoneDown is false.
		if (MonoSingleton<GameManager>.instance.isSomeoneDown)
		{
			return;
		}

		arcadeNotify.SetUI(true, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
			.GetItem("Scene_AracdeMatchResult_NotAllowTkoWin"), string.Empty);
	}

	private void SetActiveUI(bool visible)
	{
		notify.SetUI(false, string.Empty, string.Empty);
		arcadeNotify.SetUI(false, string.Empty, string.Empty);

		rewardGold.SetActive(visible);
		starObject.SetActive(visible);
		winningPointObject.SetActive(visible);
		boxObject.SetActive(visible);

		if (missionRewardObject != null)
		{
			missionRewardObject.SetActive(visible);
		}

		rewardObject.SetActive(visible);
		commonRewardObject.SetActive(visible);
	}

	private void SetThumbnailImage(bool player, string url)
	{
		// true selects the player's widgets and false the opponent's. A widget not assigned in the
		// scene is skipped silently, and SetFlagImage works the same way.
		UITexture thumbnail = player == true ? playerThumbnail : enemyThumbnail;
		if (thumbnail == null)
		{
			return;
		}

		MarlboroExtension.SetThumbnailImage(this, thumbnail, url);
	}

	private void SetFlagImage(bool player, string country)
	{
		UISprite flag = player == true ? playerFlag : enemyFlag;
		if (flag == null)
		{
			return;
		}

		flag.SetFlagImage(country);
	}

	private string GetOpponentProfileImage()
	{
		// Picks the opponent image by priority: the replay target first, nothing for photo
		// matches, then the searched opponent data. GetOpponentCountry adds the selected NPC as a
		// last fallback.
		if (MonoSingleton<GameManager>.instance.matchType == MatchType.REPLAY)
		{
			return ReplayService.matchTargetProfile.ProfileImgUrl;
		}
		else if (MonoSingleton<GameManager>.instance.matchType == MatchType.PHOTO)
		{
			return string.Empty;
		}
		else if (MonoSingleton<GameManager>.instance.searchedData != null)
		{
			return MonoSingleton<GameManager>.instance.searchedData.Thumbnail_Url;
		}

		return string.Empty;
	}

	private string GetOpponentCountry()
	{
		if (MonoSingleton<GameManager>.instance.matchType == MatchType.REPLAY)
		{
			return ReplayService.matchTargetProfile.Country;
		}
		else if (MonoSingleton<GameManager>.instance.matchType == MatchType.PHOTO)
		{
			return string.Empty;
		}
		else if (MonoSingleton<GameManager>.instance.searchedData != null)
		{
			return MonoSingleton<GameManager>.instance.searchedData.Country;
		}
		else if (MonoSingleton<Npc>.instance.selected != null)
		{
			return MonoSingleton<Npc>.instance.selected.Country;
		}

		return string.Empty;
	}

	private void UpdateLevelLabel(int level)
	{
		if (levelLabel == null)
		{
			return;
		}

		levelLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
			.Format("Label_GameResult_LvTextColor", level);
	}

	/// <summary>
	/// Any key during the presentation sets duration to 0. Later waits and exp tweens then end
	/// almost at once, but a WaitForSeconds already created keeps its own length.
	/// </summary>
	void Update()
	{
		if (resentationCoroutine != null)
		{
			if (Input.anyKeyDown)
			{
				duration = 0f;
			}
		}
	}

	/// <summary>
	/// Shows experience as a percentage with two decimals. For example, cur 450 and max 1200 give
	/// "37.50%".
	/// </summary>
	protected string OnScoringExp(long cur, long min, long max)
	{
		var expPercent = string.Format("{0:F2}%", (float)cur / max * 100f);
		return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
			"Scene_MatchResult_TakeExpPercentage", expPercent);
	}

	private void OnConfirmationClick()
{
	// A photo match with a captured screenshot hides Next and opens the share popup, which
	// advances through ON_NEXT. Every other case advances the game mode immediately.
	if (MonoSingleton<GameManager>.instance.matchType == MatchType.PHOTO && MonoSingleton<ScreenShotManager>.instance.GetShotImg() != null)
	{
		NextButton.gameObject.SetActive(false);
		Intent it = new Intent();
		it.AddIntentData("ON_NEXT", new UIPopupActivity.OnClickAction(() =>
		{
			MonoSingleton<GameManager>.instance.curGameMode.Next();
		}));
		UIPopupUtil.ShowPopup("PhotoMatchSharePopup", it);
	}
	else
	{
		MonoSingleton<GameManager>.instance.curGameMode.Next();
	}
}

	private IEnumerator StartPresentation()
	{
		gradeSprite.cachedGameObject.SetActive(false);
		NextButton.gameObject.SetActive(false);
		infoObj.SetActive(false);
		expObjects.SetActive(false);

		this.PlayTextEffect(MonoSingleton<GameManager>.instance.isPlayerWin);

		// A fixed 0.6 second pause lets the win/lose text show before the grade, and a skip does
		// not shorten it.
		yield return new WaitForSeconds(0.6f);

		// Splits the total round time by roundTime. For example, 250 with a roundTime of 60 gives
		// 4 and 10.
		var minute = (int)(GameTime.totalRoundTime / MonoSingleton<Constants>.instance.roundTime);
		var second = (int)GameTime.totalRoundTime - (minute * (int)MonoSingleton<Constants>.instance.roundTime);

		GameResultAttribute gameResultAttr = null;

		if (MonoSingleton<GameManager>.instance.isPlayerWin)
		{
			gameResultAttr = GameManager.enemy.gameResultAttribute;
		}
		else
		{
			gameResultAttr = GameManager.player.gameResultAttribute;
		}

		if (endTimeLabel != null)
		{
			endTimeLabel.text = GetMatchGradeText();
		}
		gradeSprite.cachedGameObject.SetActive(true);

		yield return new WaitForSeconds(duration);

		//강제로 grade Sprite 리셋
		if (duration <= 0)
		{
			gradeSprite.cachedGameObject.SetActive(false);
			gradeSprite.cachedGameObject.SetActive(true);
		}

		yield return new WaitForSeconds(duration);

		infoObj.SetActive(true);

		// Waits duration minus actionDuration. With 0.5 and 0.3 that is 0.2 seconds; after a skip
		// the value is negative and the wait ends at once.
		yield return new WaitForSeconds(duration - actionDuration);

		var lerpTime = 0f;

		// HEIST and PHOTO never show the experience block.
		switch (MonoSingleton<GameManager>.instance.matchType)
		{
			case MatchType.HEIST:
			case MatchType.PHOTO:
				break;
			default:
				expObjects.SetActive(true);
				break;
		}

		yield return new WaitForSeconds(duration - actionDuration);

		if (matchResult != null && matchResult.LEVELUP_RESULT != null)
		{
			if (scoringExp != null)
			{
				int prevLevel = matchResult.LEVELUP_RESULT.PREV_LEVEL;
				int curLevel = matchResult.LEVELUP_RESULT.CURRENT_LEVEL;

				WaitForSeconds delay = new WaitForSeconds(actionDuration);

				// Runs once per level from the previous level through the current one. For
				// example, going from 3 to 5, level 3 fills from PREV_CEXP to full, level 4 fills
				// from 0 to full, and level 5 fills from 0 to CURRENT_CEXP. The level label goes
				// up each time a pass ends exactly at the maximum.
				for (int level = prevLevel; level <= curLevel; ++level)
				{
					LevelData levelInfo = MonoSingleton<Constants>.instance.LevelTable[(short)(level + 1)];

					long expMax = 1L;
					if (levelInfo != null)
					{
						expMax = levelInfo.requireExp;
					}

					long expFrom = (level == prevLevel) ? matchResult.LEVELUP_RESULT.PREV_CEXP : 0;
					long expTo = (level == curLevel) ? matchResult.LEVELUP_RESULT.CURRENT_CEXP : expMax;

					// No entry for the next level means the top level. The label shows the max
					// text and the loop stops.
					if (levelInfo == null)
					{
						expTo = expMax;
						scoringExp.GetComponentInChildren<UILabel>().text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
							.Format("Scene_Profile_StatsTap_StatsExpGage_Max", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Max"));
						break;
					}

					yield return delay;

					scoringExp.Init(expFrom, 0L, expMax);
					scoringExp.Play(expTo, duration);

					// Waits for the widget's own tween to finish before moving on to the next
					// level.
					while (scoringExp.playing)
					{
						yield return null;
					}

					if (expMax == expTo)
					{
						UpdateLevelLabel(level + 1);
					}
				}
			}
			else if (matchResult != null)
			{
				// Slider fallback when there is no scoring widget. The maximum starts as the
				// requirement stored at PREV_LEVEL. A level-up takes two passes: first to that
				// maximum, then from 0 toward CURRENT_CEXP against CURRENT_LEVEL's requirement.
				var isLevelUp = false;
				var lerpExp = 0f;
				var maxExp = MonoSingleton<Constants>.instance.LevelTable[(short)matchResult.LEVELUP_RESULT.PREV_LEVEL].requireExp;

				while (lerpTime < 1)
				{
					// lerpTime advances by frame time divided by duration. With duration 0, it
					// jumps straight to 1, which avoids dividing by zero and ends the pass in one
					// frame.
					lerpTime += (Time.deltaTime / (duration != 0f ? duration : 1f));
					if (duration == 0f)
					{
						lerpTime = 1f;
					}

					if (matchResult.LEVELUP_RESULT.PREV_LEVEL == matchResult.LEVELUP_RESULT.CURRENT_LEVEL)
					{
						lerpExp = Mathf.Lerp(matchResult.LEVELUP_RESULT.PREV_CEXP, matchResult.LEVELUP_RESULT.CURRENT_CEXP, lerpTime);
						expSlider.value = Mathf.Clamp01(lerpExp / maxExp);
					}
					else
					{
						if (isLevelUp == false)
						{
							lerpExp = Mathf.Lerp(matchResult.LEVELUP_RESULT.PREV_CEXP, maxExp, lerpTime);
							if (lerpTime >= 1)
							{
								lerpExp = 0;
								lerpTime = 0;
								isLevelUp = true;
								maxExp = MonoSingleton<Constants>.instance.LevelTable[(short)matchResult.LEVELUP_RESULT.CURRENT_LEVEL].requireExp;
							}
						}
						else
						{
							// The start point is the previous frame's value, so the bar eases
							// toward CURRENT_CEXP rather than moving linearly.
							lerpExp = Mathf.Lerp(lerpExp, matchResult.LEVELUP_RESULT.CURRENT_CEXP, lerpTime);
						}
						expSlider.value = Mathf.Clamp01(lerpExp / maxExp);
					}
					yield return null;
				}
			}
		}

		cachedDuration = duration;

		// The popup only opens when the level actually rose. The coroutine then waits until
		// OnLevelUpOKClick clears the pause and restores duration.
		if (matchResult != null && matchResult.LEVELUP_RESULT != null && matchResult.LEVELUP_RESULT.PREV_LEVEL < matchResult.LEVELUP_RESULT.CURRENT_LEVEL)
		{
			presentationPause = true;

			MonoSingleton<AchievementManager>.instance.OnComplateLevelUpReward(matchResult.LEVELUP_RESULT.PREV_LEVEL, matchResult.LEVELUP_RESULT.CURRENT_LEVEL);
			var onClick = new UIPopupActivity.OnClickAction(OnLevelUpOKClick);
			var it = new Intent();
			it["LEVEL"] = matchResult.LEVELUP_RESULT.CURRENT_LEVEL;
			it["ON_OK"] = onClick;
			UIPopupUtil.ShowPopup("LevelUpPopup", it);
		}

		while (presentationPause)
		{
			yield return null;
		}
		if (changeRewardCase != 0)
		{
			var it = new Intent();

			it["TROPHY"] = trophy;
			it["CASE"] = changeRewardCase;
			var nextGameState = _isRevengeMatchResult ? GameSceneType.Revenge : GameSceneType.Arcade;

		}


		if (matchResult != null && matchResult.winningBonusReward != null)
		{
			// When MatchRewardPopupSkip is true, the pause is cleared at once, so the loop below
			// passes straight through.
			presentationPause = true;

			var onClick = new UIPopupActivity.OnClickAction(() => presentationPause = false);
			var it = new Intent();
			it["SELECTED_REWARD"] = matchResult.winningBonusReward;
			it["REWARD_TABLE"] = matchResult.WINNING_BONUS_REWARD_TABLE;
			it["ROOT_ID"] = matchResult.WINNING_BONUS_ROOT_ID;
			it["GROUP_ID"] = matchResult.WINNING_BONUS_GROUP;
			it["ON_OK"] = onClick;
			if (MatchRewardPopupSkip == false)
				UIPopupUtil.ShowPopup("MatchRewardResultPopup", it);
			else
				presentationPause = false;
		}

		while (presentationPause)
		{
			yield return null;
		}

		// The first-clear reward is queued as a serial popup task rather than awaited, so the
		// presentation does not wait for it.
		if (matchResult != null && matchResult.MISSION_CLEAR_REWARD != null)
		{
			var commonRewards = new CommonReward(matchResult.MISSION_CLEAR_REWARD);
			var intent = new Intent();

			intent.AddIntentData("TITLE", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>
				.Instance.GetItem("Popup_RewardConfrim_Title_MissionFirstClear"));
			intent.AddIntentData("DESC", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>
				.Instance.Format("Popup_RewardConfrim_Label_Color", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>
				.Instance.GetItem("Popup_RewardConfrim_Desc_MissionFirstClear")));
			intent.AddIntentData("NAME", commonRewards.GetRewardText("Popup_RewardConfrim_Label_Color"));
			intent.AddIntentData("REWARD", commonRewards);

			MonoSingleton<SerialTaskManager>.instance.AddSerialTask(new PopupTask(
				new ImmediateTrigger(),
				SerialTaskPriority.Default,
				new PopupInfo("CommonRewardPopup", intent)));
		}

		var ResultGrade = GameLogicFunc.GetMatchResultGrade();

		// An S-rank arcade boss win with a screenshot opens the share popup in place of the Next
		// button. ON_NEXT from that popup runs OnConfirmationClick.
		if (MonoSingleton<ScreenShotManager>.instance.GetShotImg() != null
		    && MonoSingleton<GameManager>.instance.IsBossMatch
		    && MonoSingleton<GameManager>.instance.matchType == MatchType.ARCADE
		    && ResultGrade == MatchResultGrade.S_RANK)
		{
			presentationPause = true;

			var intent = new Intent();
			intent.AddIntentData("NPC_ID", MonoSingleton<Npc>.instance.selectArcadeNpcID);
			intent.AddIntentData("ON_NEXT",
				new UIPopupActivity.OnClickAction(OnConfirmationClick));

			UIPopupUtil.ShowPopup("FacebookSharePopup", intent);
		}
		else
		{
			NextButton.gameObject.SetActive(true);
		}

		yield return null;
	}

	private void OnLevelUpOKClick()
	{
		duration = cachedDuration;
		presentationPause = false;
	}

	private void OnProvokeClick()
	{
		if (!MonoSingleton<GameManager>.available)
		{
			return;
		}

		MonoSingleton<GameManager>.instance.Provoke();
	}

	protected void PlayTextEffect(bool win)
	{
		if (win)
		{
			spritePlayerWin.SetActive(true);
			spritePlayerLose.SetActive(false);

			spriteEnemyWin.SetActive(false);
			spriteEnemyLose.SetActive(true);
		}
		else
		{
			spritePlayerWin.SetActive(false);
			spritePlayerLose.SetActive(true);

			spriteEnemyWin.SetActive(true);
			spriteEnemyLose.SetActive(false);
		}
	}

	private string GetMatchGradeText()
	{
		if (MonoSingleton<GameManager>.instance.matchType == MatchType.PHOTO)
		{
			return MonoSingleton<PhotoMatchManager>.instance.GetWinnerDesc();
		}

		// The key is built from the enum name; for example, D_RANK gives
		// Label_GameResult_RankResultGuide_RankD_RANK. A D grade from a surrender uses the
		// surrender text instead.
		var label = string.Format("Label_GameResult_RankResultGuide_Rank{0}", _matchResultGrade.ToString());

		if (_matchResultGrade == MatchResultGrade.D_RANK && GameManager.player.gameResultAttribute.isSurrender)
		{
			label = "Common_GameResult_Surrender";
		}

		return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(label);
	}

	public void OnAdReward()
	{
		// On success, counts the bonus up on the mission label, plays the ad effect and disables
		// the ad button. The disable text is used only when the string table has that key.
		MatchService.RequestSuperRichMissionAdBonus((result, bonusValue) =>
		{
			if (result.isSuccess)
			{
				if (bonusValue != 0)
				{
					UpdateMissionBonus(bonusValue);
				}

				PlayAdEffect();

				if (buttonAd != null)
				{
					string disableText = null;
					if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist("Ad_Alert_Disable_Applied"))
					{
						disableText =
							BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
								"Ad_Alert_Disable_Applied");
					}
					buttonAd.SetDisable(disableText);
				}
			}
		});
	}

	private void UpdateMissionBonus(int delta)
	{
		if (delta == 0)
		{
			return;
		}

		// The tween length is delta divided by bonusScoringSpeed, capped at
		// bonusScoringDurationMax. For example, 5 at 0.1 gives 50 seconds, clamped to 2. This
		// local duration hides the presentation field.
		var duration = Mathf.Clamp(delta / bonusScoringSpeed, 0f, bonusScoringDurationMax);
		var tweener = DOVirtual.Float(missionRewardValue, missionRewardValue + delta, duration, OnMissionBonusScoringUpdate);
		tweener.OnComplete(OnMissionBonusScoringComplete);

		// The target is stored at once, so the completion handler and any further bonus start from
		// the final value.
		missionRewardValue += delta;

		if (!string.IsNullOrEmpty(scoringAudioName))
		{
			AudioController.Play(scoringAudioName);
		}
	}

	private void OnMissionBonusScoringUpdate(float val)
	{
		// Rounds intermediate tween values up, so 12.3 shows as 13.
		missionRewardLabel.text = Mathf.CeilToInt(val).ToString();
	}

	private void OnMissionBonusScoringComplete()
	{
		missionRewardLabel.text = missionRewardValue.ToString();

		if (!string.IsNullOrEmpty(scoringAudioName))
		{
			AudioController.Stop(scoringAudioName);
		}
	}

	private void PlayAdEffect()
	{
		if (!string.IsNullOrEmpty(adEffectName))
		{
			// Falls back to this panel's own object when no effect target is assigned.
			var target = adEffectTarget ?? this.gameObject;
			effect = EffectObject.Create(target, adEffectName);
			if (effect != null)
			{
				effect.Play();
			}
		}
	}

	private void DestroyAdEffect()
	{
		// Called from OnExit to remove the effect created by PlayAdEffect.
		if (effect != null)
		{
			effect.Destroy();
		}
	}

	public void OnNextButtonShow()
	{
		// The only place that enables Back for this screen.
		canBack = true;
	}

	public bool Back()
	{
		if (!canBack)
		{
			return false;
		}

		// Declines while any popup is open, leaving the back action to the popup.
		if (MonoSingleton<UIPopupManager>.instance.Count > 0)
		{
			return false;
		}

		OnConfirmationClick();
		return true;
	}
}

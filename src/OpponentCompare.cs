/*
 * Compares the player's and the opponent's stat levels, summed per stat group, in a popup with a
 * short list and a detail list for each side. InitStatData reads each side's per-stat training and
 * extra levels. InitCategoryData adds them into one dictionary per side, keyed by group, and
 * InitStatItem hands both sides' values for a group to each list row. Where the stats come from
 * depends on the current game mode. Init builds everything once until Close, UpdateUI rebuilds
 * only the opponent side, and a static flag opens and closes the detail panels.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Stat;
using Marlboro.MatchBot;

public class OpponentCompare : MonoBehaviour
{
    [SerializeField]
    private GameObject _normalObject;
    [SerializeField]
    private List<OpponentStatItem> _normalStatItems = new List<OpponentStatItem>();
    [SerializeField]
    private GameObject _detailPlayer;
    [SerializeField]
    private GameObject _detailTarget;
    [SerializeField]
    private GameObject _lableTotalPlayer;
    [SerializeField]
    private GameObject _lableTotalTarget;
    [SerializeField]
    private List<OpponentStatItem> _detailStatItems = new List<OpponentStatItem>();
    [SerializeField]
    private UILabel _detailTitle_Player;
    [SerializeField]
    private UILabel _detailTitle_Target;
    [SerializeField]
    private List<OpponentPreviewGlove> _previewGlove = new List<OpponentPreviewGlove>();
    /// <summary>
    /// Holds one entry per StatCategory value after InitCategoryData has run. Before that it is
    /// empty, and GetComapreData then yields null.
    /// </summary>
    private Dictionary<StatCategory, CompareStatData> _playerDatas = new Dictionary<StatCategory, CompareStatData>();
    private Dictionary<StatCategory, CompareStatData> _targetDatas = new Dictionary<StatCategory, CompareStatData>();
    /// <summary>
    /// Makes Init run only once until Close clears the flag again.
    /// </summary>
    private bool _isSettingComplete = false;

    const string prefsKey = "OpponentDetail";
    /// <summary>
    /// Because this is static, the open or closed state of the detail panels is shared by every
    /// instance and survives Close and Init.
    /// </summary>
    private static bool showDetail { get; set; }

    private enum detailType
    {
        player,
        target,
    }

    [System.Serializable]
    public struct OpponentStatItem
    {
        public UIOpponentStatListItem listItem;
        public StatCategory category;
    }

    /// <summary>
    /// Used at two levels: per stat type, with only trainingLevel and extraLevel set, and per
    /// group, with the sums and categoryType set.
    /// </summary>
    public class CompareStatData
    {
        public int trainingLevel;
        public int extraLevel;
        public StatCategory categoryType;
    }
    /// <summary>
    /// A second call before Close returns at once. The player side is built before the target, and
    /// both are built before the rows read them. The player title always uses the signed-in user's
    /// name, even in replay mode. The target title falls back to empty when the enemy or its data
    /// is missing.
    /// </summary>
    public void Init()
    {
        if (_isSettingComplete) return;
        _isSettingComplete = true;

        gameObject.SetActive(true);

        InitStatData(OpponentType.Player);
        InitStatData(OpponentType.Target);
        InitStatItem();

        if (_detailTitle_Player != null)
        {
            _detailTitle_Player.text = MonoSingleton<PCDataManager>.instance.userName;
        }
        if (_detailTitle_Target != null)
        {
            _detailTitle_Target.text = GameManager.enemy != null && GameManager.enemy.characterData != null ? GameManager.enemy.characterData.name : string.Empty;
        }

        if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayWaitMode))
        {
            _lableTotalTarget.SetActive(true);
        }
    }

    /// <summary>
    /// Only the target dictionary is cleared. Player entries stay until the next InitCategoryData
    /// overwrites them. Rows are reset after the object is deactivated.
    /// </summary>
    public void Close()
    {
        _isSettingComplete = false;
        if (_targetDatas != null)
        {
            _targetDatas.Clear();
        }

        gameObject.SetActive(false);

        ResetStatItem();
    }

    /// <summary>
    /// Closing the detail view goes through the same toggle that opens it.
    /// </summary>
    public void OnCloseBtnClicke(Object obj)
    {
        OnCompareBtnClick(obj);
    }

    /// <summary>
    /// Returns without touching the group dictionary when the character or its stat data is missing
    /// or empty, so that side keeps whatever totals it had. Stat types with no entry are skipped
    /// rather than counted as zero.
    /// </summary>
    private void InitStatData(OpponentType opponentType)
    {
        Dictionary<StatType, CompareStatData> stats = new Dictionary<StatType, CompareStatData>();

        Character character = GetCharacter(opponentType);
        StatData playerStatData = GetStatData(opponentType);

        if (character == null || playerStatData == null || playerStatData.Count <= 0) return;

        foreach (StatType item in EnumUtil<StatType>.Instance.EnumValues)
        {
            if (playerStatData[item] == null) continue;

            CompareStatData data = new CompareStatData
            {
                trainingLevel = playerStatData[item].STAT_LEVEL,
                extraLevel = character.stats.GetExtraLevel(item),
            };

            stats.Add(item, data);
        }
        InitCategoryData(opponentType, stats);
    }

    /// <summary>
    /// Relies on StatCategory values running from 0 to EnumCount-1. Each group's total is written
    /// through the indexer, so calling this again replaces the old sums instead of adding to them.
    /// Example: Jab with SPEED_JAB 3+1, POWER_JAB 2+0, CRITICAL_JAB 4+2 and no PUNCH_GUARD entry
    /// gives trainingLevel 9 and extraLevel 3.
    /// </summary>
    private void InitCategoryData(OpponentType opponentType, Dictionary<StatType, CompareStatData> stats)
    {
        var categoryDatas = GetCategoryData(opponentType);

        for (int i = 0; i < EnumUtil<StatCategory>.Instance.EnumCount; i++)
        {
            int trainingLevel = 0;
            int extraLevel = 0;
            StatCategory category = (StatCategory)i;
            StatType[] categoryType = GetStatList(category);

            for (int j = 0; j < categoryType.Length; j++)
            {
                CompareStatData data;
                if (stats.TryGetValue(categoryType[j], out data))
                {
                    trainingLevel += data.trainingLevel;
                    extraLevel += data.extraLevel;
                }
            }

            CompareStatData compareStatData = new CompareStatData
            {
                trainingLevel = trainingLevel,
                extraLevel = extraLevel,
                categoryType = category
            };

            if (categoryDatas.ContainsKey(category))
            {
                categoryDatas[category] = compareStatData;
            }
            else
            {
                categoryDatas.Add(category, compareStatData);
            }
        }
    }

    /// <summary>
    /// Either side's value passed to a row may be null when that side has no totals for the group.
    /// </summary>
    private void InitStatItem()
    {
        for (int i = 0; i < _normalStatItems.Count; i++)
        {
            StatCategory category = _normalStatItems[i].category;
            _normalStatItems[i].listItem.Init(GetComapreData(OpponentType.Player, category), GetComapreData(OpponentType.Target, category));
        }

        for (int i = 0; i < _detailStatItems.Count; i++)
        {
            StatCategory category = _detailStatItems[i].category;
            _detailStatItems[i].listItem.Init(GetComapreData(OpponentType.Player, category), GetComapreData(OpponentType.Target, category));
        }
    }

    private void ResetStatItem()
    {
        for (int i = 0; i < _normalStatItems.Count; i++)
        {
            _normalStatItems[i].listItem.Reset();
        }

        for (int i = 0; i < _detailStatItems.Count; i++)
        {
            _detailStatItems[i].listItem.Reset();
        }
    }

    /// <summary>
    /// Rebuilds the target totals and refreshes every row. The player totals stay as Init built
    /// them.
    /// </summary>
    public void UpdateUI()
    {
        InitStatData(OpponentType.Target);
        InitStatItem();
    }

    /// <summary>
    /// Ignores anything that is not a ParameterInfoData. Each click flips the one shared flag and
    /// applies it to the side named by arg1. So a click for side 0 followed by one for side 1 opens
    /// the player detail, then applies the closed state to the target detail.
    /// </summary>
    public void OnCompareBtnClick(Object obj)
    {
        ParameterInfoData data = obj as ParameterInfoData;
        if (data == null)
        {
            return;
        }
        showDetail = !showDetail;
        ShowStatCompare(data.arg1);
    }

    /// <summary>
    /// Index 0 is the player detail and 1 the target detail; any other index changes neither. The
    /// glove preview at the same index follows, if the list has one there.
    /// </summary>
    private void ShowStatCompare(int index)
    {
        bool open = showDetail;

        if (index == 0)
        {
            _detailPlayer.SetActive(open);
        }
        else if (index == 1)
        {
            _detailTarget.SetActive(open);
        }

        if (index < _previewGlove.Count)
        {
            _previewGlove[index].gameObject.SetActive(open);
        }
    }

    public void OnHelpBtnClick()
    {
        UIPopupUtil.ShowHelpPopup(HelpPopupType.Opponent, true);
    }

    /// <summary>
    /// Returns null when that side has no group totals yet or lacks the category, since TryGetValue
    /// leaves the out value null.
    /// </summary>
    private CompareStatData GetComapreData(OpponentType opponentType, StatCategory category)
    {
        var data = GetCategoryData(opponentType);
        if (data == null || data.Count <= 0)
        {
            return null;
        }
        CompareStatData compareData;
        data.TryGetValue(category, out compareData);
        return compareData;
    }

    private Dictionary<StatCategory, CompareStatData> GetCategoryData(OpponentType opponentType)
    {
        return opponentType == OpponentType.Player ? _playerDatas : _targetDatas;
    }

    private Character GetCharacter(OpponentType opponentType)
    {
        return opponentType == OpponentType.Player ? GameManager.player : GameManager.enemy;
    }

    private StatData GetStatData(OpponentType opponentType)
    {
        return opponentType == OpponentType.Player ? GetPlayerStats() : GetOpponentStata();
    }

    /// <summary>
    /// In replay wait mode the player's stats come from the replay profile, and are null if it is
    /// missing. In every other mode they are the live stats of the signed-in user.
    /// </summary>
    private StatData GetPlayerStats()
    {
        GameType gameType = MonoSingleton<GameModeManager>.instance.curGameMode.ModeId;

        if (gameType == GameType.ReplayWaitMode)
        {
            if (ReplayService.matchPlayerProfile == null)
            {
                return null;
            }
            return ReplayService.matchPlayerProfile.StatData;
        }
        else
        {
            return MonoSingleton<PCDataManager>.instance.stats;
        }
    }

    /// <summary>
    /// Each listed mode has its own source: the selected NPC, the clan war target profile cast to
    /// MatchUserProfile, the replay target profile, or the search result. Any other mode, or a
    /// missing source, yields null, which leaves the target totals unbuilt.
    /// </summary>
    private StatData GetOpponentStata()
    {
        GameType gameType = MonoSingleton<GameModeManager>.instance.curGameMode.ModeId;

        switch (gameType)
        {
            case GameType.ArcadeExhibitionMode:
                if (MonoSingleton<Npc>.instance.selected != null)
                {
                    return MonoSingleton<Npc>.instance.selected.stats;
                }
                break;
            case GameType.ClanWaitMode:
                if (MonoSingleton<ClanManager>.instance.currentWarTargetProfile != null)
                {
                    return ((MatchUserProfile)MonoSingleton<ClanManager>.instance.currentWarTargetProfile).StatData;
                }
                break;
            case GameType.ReplayWaitMode:
                if (ReplayService.matchTargetProfile != null)
                {
                    return ReplayService.matchTargetProfile.StatData;
                }
                break;
            case GameType.LeaguePlayerSearch:
            case GameType.RevengeWaitMode:
            case GameType.RankerMatchWaitMode:
            case GameType.SocialMatchWaitMode:
                if (MonoSingleton<GameManager>.instance.searchedData != null)
                {
                    return MonoSingleton<GameManager>.instance.searchedData.stats;
                }
                break;
        }

        return null;
    }

    /// <summary>
    /// Returns a new array on each call. Total lists all 17 stat types, exactly those of the other
    /// seven groups together, so its sums equal the sum of theirs. Any category not listed returns
    /// null.
    /// </summary>
    private StatType[] GetStatList(StatCategory category)
    {
        switch (category)
        {
            case StatCategory.Total:
                return new StatType[]{
                    StatType.SPEED_JAB, StatType.POWER_JAB, StatType.PUNCH_GUARD, StatType.CRITICAL_JAB,
                    StatType.SPEED_HOOK, StatType.POWER_HOOK, StatType.HOOK_GUARD, StatType.CRITICAL_HOOK,
                    StatType.SPEED_UPPERCUT, StatType.POWER_UPPERCUT, StatType.UPPER_GUARD, StatType.CRITICAL_UPPERCUT,
                    StatType.HEALTH, StatType.ENERGY, StatType.RESIST_JAB, StatType.RESIST_HOOK, StatType.RESIST_UPPERCUT
                };
            case StatCategory.Jab:
                return new StatType[]{
                    StatType.SPEED_JAB, StatType.POWER_JAB, StatType.PUNCH_GUARD, StatType.CRITICAL_JAB,
                };
            case StatCategory.Hook:
                return new StatType[]{
                    StatType.SPEED_HOOK, StatType.POWER_HOOK, StatType.HOOK_GUARD, StatType.CRITICAL_HOOK
                };
            case StatCategory.Uppercut:
                return new StatType[]{
                    StatType.SPEED_UPPERCUT, StatType.POWER_UPPERCUT, StatType.UPPER_GUARD, StatType.CRITICAL_UPPERCUT
                };
            case StatCategory.Defense:
                return new StatType[]{
                    StatType.HEALTH, StatType.ENERGY
                };
            case StatCategory.JabResist:
                return new StatType[]{
                    StatType.RESIST_JAB
                };
            case StatCategory.HookResist:
                return new StatType[]{
                    StatType.RESIST_HOOK
                };
            case StatCategory.UppercutResist:
                return new StatType[]{
                    StatType.RESIST_UPPERCUT
                };
            default:
                return null;
        }
    }
}

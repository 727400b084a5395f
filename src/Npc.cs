/*
 * Holds the opponent setup for a match and applies it to GameManager.enemy, which is the target.
 * Init builds a per-id NpcCharacterData table from ArcadeNpcTable. SelectNpc then applies a table
 * entry's stats, costumes, skills, gloves, AI and break-time data, or a clone of an entry filled
 * from a player's data. Break-time recovery and rage counts are kept between ApplyBreakTimeAction
 * and the OnSelect* calls. Per-npc round messages are parsed once and cached, and bot logs and
 * memos are cached by member index.
 */
using System;
using System.Collections.Generic;
using Champion.Skill;
using Marlboro;
using Marlboro.GameItem;
using Marlboro.Npc;
using Marlboro.NpcMission;
using Marlboro.UserData;
using UnityEngine;
using Marlboro.Xml;
using Marlboro.StringTable;
using Marlboro.Constants;

public class Npc : MonoSingleton<Npc>
{
	/// <summary>
	/// Set only by the SelectNpc overloads. Most Apply* methods read it, so it must be assigned
	/// before they run.
	/// </summary>
	public NpcCharacterData selected { get; private set; }

	/// <summary>
	/// Filled only by Init, so GetNpcData and both SelectNpc overloads need Init to have run.
	/// </summary>
	protected Dictionary<int, NpcCharacterData> dataTable;

	/// <summary>
	/// Looks the data up in the table on every read. It is null when nothing is selected or the id
	/// is unknown.
	/// </summary>
	public ArcadeNpcData arcadeNpcData
	{
		get
		{
			if (selected == null)
			{
				return null;
			}
			return ArcadeNpcTable.Instance.Get(selected.npcID);
		}
	}

	public NpcMissionData selectedMission
	{
		get
		{  
			if (selected != null)
			{
				return selected.missionData;
			}
			return null;
		}
	}

	public NpcMissionData _selectedMission;

	public Character target
	{
		get
		{
			return GameManager.enemy;
		}
	}

	/// <summary>
	/// Break-time choices left for the opponent. ApplyBreakTimeAction sets them, and each OnSelect*
	/// call takes one while the count is positive.
	/// </summary>
	protected int HpRecoveryCount;

	protected int RageCount;

	public bool allowSelectHpRecovery
	{
		get
		{
			return HpRecoveryCount > 0;
		}
	}

	public bool allowSelectRage
	{
		get
		{
			return RageCount > 0;
		}
	}

	/// <summary>
	/// Keys come from each entry's NpcID. Dictionary.Add throws if two entries share one.
	/// </summary>
	public override void Init()
	{
		base.Init();
		dataTable = new Dictionary<int, NpcCharacterData>();
		foreach (KeyValuePair<int, ArcadeNpcData> item in ArcadeNpcTable.Items)
		{
			ArcadeNpcData value = item.Value;
			NpcCharacterData value2 = new NpcCharacterData(value);
			dataTable.Add(value.NpcID, value2);
		}
	}

	/// <summary>
	/// Checks the static table directly rather than dataTable, so it works before Init and returns
	/// false when the table is not loaded.
	/// </summary>
	public static bool IsExist(int npcID)
	{
		if (ArcadeNpcTable.Items == null)
		{
			return false;
		}
		return ArcadeNpcTable.Items.ContainsKey(npcID);
	}

	public override void OnReset()
	{
	}

	public NpcCharacterData GetNpcData(int npcId)
	{
		NpcCharacterData value = null;
		dataTable.TryGetValue(npcId, out value);
		return value;
	}

	/// <summary>
	/// An unknown id leaves the current selection and counters untouched.
	/// </summary>
	public void SelectNpc(int npcID)
	{
		NpcCharacterData npcData = GetNpcData(npcID);
		if (npcData != null)
		{
			// Counters are cleared before the new opponent is applied, so break-time options from
			// the previous match do not carry over.
			HpRecoveryCount = 0;
			RageCount = 0;
			selected = npcData;
			selectArcadeNpcID = npcID;

			// Order matters: selected is set first, because every following Apply step reads it.
			MonoSingleton<VipManager>.instance.SetEnemyVipInfo(npcData.vipInfo);
			ApplyBoxerStats();
			ApplyBoxerParts();
			ApplySkill();
			ApplyGlove();
			ApplyAiData();
			ResetPlayData();
		}
	}

	/// <summary>
	/// True only in league player search mode while championship wins plus draws stay below the
	/// balance constant. For example, with a constant of 3, one win and one draw gives 2, so the
	/// result is true.
	/// </summary>
	private bool IsWinningExperienceBot(PcCharacterData pcData)
	{
		if (MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.LeaguePlayerSearch)
		{
			int value = (int)MonoSingleton<PlayLogManager>.instance.LogList.GetValue(PlayLogType.ChampionshipWin);
			int value2 = (int)MonoSingleton<PlayLogManager>.instance.LogList.GetValue(PlayLogType.ChampionshipDraw);
			int num = (int)ConstantTable.Items[ConstantsType.CONST_WINNING_EXPERIENCE_BALANCE];
			return value + value2 < num;
		}
		return false;
	}

	/// <summary>
	/// Stats come from the player's data, but the AI comes from an npc template. The template is
	/// cloned so the shared table entry is not changed.
	/// </summary>
	public void SelectNpc(PcCharacterData pcData)
	{
		if (pcData == null)
		{
			return;
		}
		int npcId = 0;
		NpcCharacterData value = null;
		NpcCharacterData npcCharacterData = null;
		// Applied first because the online-npc fallback below reads GameManager.enemy.stats, which
		// is the same target.
		ApplyBoxerStats(pcData);
		string extraInfo = string.Empty;

		// Because of short-circuit evaluation, GetRandomBotNpcId runs only for the
		// winning-experience case and may fill npcId through its out parameter. Otherwise npcId
		// stays 0.
		if (IsWinningExperienceBot(pcData) && !ArcadeNpcTable.Instance.GetRandomBotNpcId(out npcId))
		{
		}

		// When no usable template id was found, one is chosen from the enemy's attack-style and
		// total-level grade.
		if (!dataTable.ContainsKey(npcId))
		{
			BoxerStats targetBoxerStat = GameManager.enemy.stats;
			NpcAiStyle onlineNpcStyle = GetOnlineNpcStyle(targetBoxerStat);
			int onlineNpcGrade = ArcadeNpcTable.Instance.GetOnlineNpcGrade(targetBoxerStat.levelTotal);
			npcId = ArcadeNpcTable.Instance.GetOnlineNpc(onlineNpcStyle, onlineNpcGrade);
		}

		dataTable.TryGetValue(npcId, out value);
		if (value == null)
		{
			return;
		}

		npcCharacterData = value.Clone() as NpcCharacterData;
		npcCharacterData.Set(pcData);
		selected = npcCharacterData;

		HpRecoveryCount = 0;
		RageCount = 0;
		MonoSingleton<VipManager>.instance.SetEnemyVipInfo(npcCharacterData.vipInfo);

		// Unlike the id overload, costumes, skills and gloves are not applied here. Play data is
		// loaded from the player rather than reset.
		ApplyAiData();
		ApplyPlayData(pcData.playData);
	}

	public void SetPlayLog(List<PlayLog> logs)
	{
		MonoSingleton<AiManager>.instance.SetPlayLog(target, logs);
	}

	public void ResetPlayLog()
	{
		MonoSingleton<AiManager>.instance.SetPlayLog(target, null);
	}

	/// <summary>
	/// Overwrites both counts; it does not add to the remaining ones.
	/// </summary>
	public void ApplyBreakTimeAction(int recover, int rage)
	{
		HpRecoveryCount = recover;
		RageCount = rage;
	}

	protected void ApplyBoxerStats()
	{
		if (selected != null && Application.isPlaying)
		{
			ApplyBoxerStats(selected);
		}
	}

	protected void ApplyBoxerStats(BaseCharacterData data)
	{
		target.SetStats(data);
	}

	protected void ApplyBoxerParts()
	{
		if (selected == null || !Application.isPlaying)
		{
			return;
		}
		if (GameManager.enemy != null && !GameManager.enemy.cachedGameObject.activeSelf)
		{
			GameManager.enemy.cachedGameObject.SetActive(value: true);
		}
		GameItemManager.ApplyCostumes(target, selected.costumeItems);
	}

	private void ApplySkill()
	{
		if (selected != null)
		{
			SkillSystem skillSystem = target.skillSystem;
			skillSystem.RemoveSkill(SkillGroup.Default);
			skillSystem.AddSkills(SkillGroup.Default, selected.skills);
		}
	}

	private void ApplyGlove()
	{
		if (selected != null)
		{
			MonoSingleton<GameItemManager>.instance.ApplyGlove(target, selected.outfitGear);
			MonoSingleton<GameItemManager>.instance.ApplyGearOptions(target, selected.equippedGears);
		}
	}

	/// <summary>
	/// Reads selected without a check, so it must run after one of the SelectNpc overloads has set
	/// it.
	/// </summary>
	protected void ApplyAiData()
	{
		MonoSingleton<AiManager>.instance.SelectAi(target, selected.aiUID);
		MonoSingleton<NpcBreakTimeFunctionDetermined>.instance.Set(selected.breakTimeData);
	}

	protected void ResetPlayData()
	{
		AiAgent aiAgent = MonoSingleton<AiManager>.instance.FindAgent(target);
		if (aiAgent != null)
		{
			aiAgent.ResetPlayData();
		}
	}

	protected void ApplyPlayData(GamePlayData playData)
	{
		AiAgent aiAgent = MonoSingleton<AiManager>.instance.FindAgent(target);
		if (aiAgent != null)
		{
			aiAgent.Set(playData);
		}
	}

	/// <summary>
	/// Picks an AI style from the stat levels of every attack type. It returns Balance for null
	/// stats, a small spread, or a style name that does not exist.
	/// </summary>
	public static NpcAiStyle GetOnlineNpcStyle(BoxerStats stats)
	{
		NpcAiStyle result = NpcAiStyle.Balance;
		if (stats == null)
		{
			return result;
		}
		// The static list is reused between calls and cleared each time, so no earlier result
		// remains.
		int enumCountContainsInvalidValue = EnumUtil<AttackType>.Instance.EnumCountContainsInvalidValue;
		if (attackTypeLevels == null)
		{
			attackTypeLevels = new List<AttackTypeLevel>(enumCountContainsInvalidValue);
		}
		else
		{
			attackTypeLevels.Clear();
		}
		// Reads enum values from index 1 up to the count, skipping index 0.
		for (int i = 0; i < enumCountContainsInvalidValue; i++)
		{
			int num = i + 1;
			AttackType attackType = EnumUtil<AttackType>.Instance.EnumValues[num];
			int statLevel = stats.GetStatLevel(attackType);
			AttackTypeLevel item = new AttackTypeLevel(attackType, statLevel);
			attackTypeLevels.Add(item);
		}
		// SortFunc compares b to a, so the list ends up sorted from highest to lowest level.
		attackTypeLevels.Sort(SortFunc);
		AttackTypeLevel attackTypeLevel = attackTypeLevels[0];
		AttackTypeLevel attackTypeLevel2 = attackTypeLevels[enumCountContainsInvalidValue - 1];
		int onlineNpcBalanceStyleThreshold = MonoSingleton<Constants>.instance.OnlineNpcBalanceStyleThreshold;
		// Compares the top level with the lowest. For example, levels 10, 8 and 3 with a threshold
		// of 5 give a gap of 7, which is not Balance.
		if (attackTypeLevel.level - attackTypeLevel2.level < onlineNpcBalanceStyleThreshold)
		{
			return NpcAiStyle.Balance;
		}
		// From here the top level is compared with the second-highest one.
		attackTypeLevel2 = attackTypeLevels[1];
		int onlineNpcHybridStyleThreshold = MonoSingleton<Constants>.instance.OnlineNpcHybridStyleThreshold;
		string text;

		// With a hybrid threshold of 3, levels 10 and 8 (gap 2) give a combined name from both
		// types; a gap of 3 or more uses only the top type.
		if (attackTypeLevel.level - attackTypeLevel2.level < onlineNpcHybridStyleThreshold)
		{
			string enumString = EnumUtil<AttackType>.Instance.GetEnumString(attackTypeLevel.attack);
			string enumString2 = EnumUtil<AttackType>.Instance.GetEnumString(attackTypeLevel2.attack);
			// The type with the lower enum value always comes first, so both orders of the same
			// pair build one name.
			text = ((attackTypeLevel.attack >= attackTypeLevel2.attack) ? (enumString2 + enumString) : (enumString + enumString2));
		}
		else
		{
			text = EnumUtil<AttackType>.Instance.GetEnumString(attackTypeLevel.attack);
		}
		// A name with no matching NpcAiStyle falls back to Balance instead of failing in Parse.
		if (!EnumUtil<NpcAiStyle>.Instance.IsDefined(text))
		{
			return NpcAiStyle.Balance;
		}
		return EnumUtil<NpcAiStyle>.Instance.Parse(text);
	}

	/// <summary>
	/// Plays a random named gesture from the npc data as idle, or the generic gesture when the list
	/// is empty.
	/// </summary>
	public void PlayGestureAnim()
	{
		if (target == null || selected == null)
		{
			return;
		}
		if (selected.gestures == null || selected.gestures.Length == 0)
		{
			target.Gesture();
			return;
		}
		int num = UnityEngine.Random.Range(0, selected.gestures.Length);
		string text = selected.gestures[num];
		target.Idle(text);
	}

	/// <summary>
	/// The count never goes below zero through this path.
	/// </summary>
	public void OnSelectHpRecovery()
	{
		if (allowSelectHpRecovery)
		{
			HpRecoveryCount--;
		}
	}

	public void OnSelectRage()
	{
		if (allowSelectRage)
		{
			RageCount--;
		}
	}

	/// <summary>
	/// Returns null for an unknown id; otherwise loads the texture named in the table.
	/// </summary>
	public Texture GetNpcImage(int id)
	{
		ArcadeNpcData arcadeNpcData = ArcadeNpcTable.Instance.Get(id);
		if (arcadeNpcData == null)
		{
			return null;
		}
		return ResourceManager.LoadTexture(arcadeNpcData.ImageName);
	}

	/// <summary>
	/// Caches parsed script ids per npc id. A null value marks an npc without scripts, so the table
	/// is not read again.
	/// </summary>
	private readonly Dictionary<int, List<int>> _Scripts = new Dictionary<int, List<int>>();

	/// <summary>
	/// Shared scratch list for GetOnlineNpcStyle.
	/// </summary>
	private static List<AttackTypeLevel> attackTypeLevels;

	private static Comparison<AttackTypeLevel> attackTypeLevelComparison;

	private struct AttackTypeLevel
	{
		public AttackType attack;

		public int level;

		public AttackTypeLevel(AttackType attackType, int levelValue)
		{
			attack = attackType;
			level = levelValue;
		}
	}

	private static int SortFunc(AttackTypeLevel a, AttackTypeLevel b)
	{
		return b.level.CompareTo(a.level);
	}

	/// <summary>
	/// With nothing selected, id 0 is used, which normally leads to the provoke fallback.
	/// </summary>
	public string GetNextRoundMessage()
	{
		int npcID = ((selected != null) ? selected.npcID : 0);
		return GetNextRoundMessage(npcID);
	}

	/// <summary>
	/// After the first lookup for an npc, a cache hit fills value, and a cached null skips the
	/// script branch.
	/// </summary>
	public string GetNextRoundMessage(int npcID)
	{
		if (!_Scripts.TryGetValue(npcID, out var value))
		{
			ArcadeNpcData arcadeNpcData = ArcadeNpcTable.Instance.Get(npcID);
			if (arcadeNpcData == null || string.IsNullOrEmpty(arcadeNpcData.Scripts))
			{
				_Scripts.Add(npcID, null);
			}
			else
			{
				value = new List<int>();
				// Entries that are not integers are dropped. For example, "3,x,7" is stored as [3,
				// 7].
				string[] array = arcadeNpcData.Scripts.Split(',');
				foreach (string s in array)
				{
					if (int.TryParse(s, out var result))
					{
						value.Add(result);
					}
				}
				_Scripts.Add(npcID, value);
			}
		}

		string text2 = null;
		if (value != null && value.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, value.Count);
			text2 = "InGameBreakEnd_Guide_NpcNextRound_" + value[index];
		}
		// Fallback when there are no script ids. A count of 5 gives a number from 1 to 5,
		// formatted as "01" to "05" after the id prefix.
		if (string.IsNullOrEmpty(text2))
		{
			string provokeStringId = MonoSingleton<Constants>.instance._ProvokeStringId;
			int provokeStringCount = MonoSingleton<Constants>.instance._ProvokeStringCount;
			int num = 1 + UnityEngine.Random.Range(0, provokeStringCount);
			text2 = string.Format("{0}{1}", new object[] { provokeStringId, num.ToString("00") });
		}
		// Returns an empty string when the chosen key is missing from the string table.
		return StringTable.Instance.IsExist(text2) ? StringTable.Instance.GetItem(text2) : string.Empty;
	}

	public int selectArcadeNpcID { get; private set; }

	// 봇 매칭 캐싱 로직

	private Dictionary<long, List<long>> cachedBotLogs = new Dictionary<long, List<long>>();

	private Dictionary<long, string> cachedBotMemos = new Dictionary<long, string>();    

	public bool IsHaveCachedBotLog(long memberIdx)
	{
		if (cachedBotLogs == null)
		{
			return false;
		}
		return cachedBotLogs.ContainsKey(memberIdx);
	}

	/// <summary>
	/// Creates and stores an empty list on a miss and returns the stored list itself, so changes
	/// the caller makes stay in the cache.
	/// </summary>
	public List<long> GetCachedBotLog(long memberIdx)
	{
		if (!IsHaveCachedBotLog(memberIdx))
		{
			cachedBotLogs.Add(memberIdx, new List<long>());
		}
		return cachedBotLogs[memberIdx];
	}

	public bool IsCachedBotMemo(long memberIdx)
	{
		if (cachedBotMemos == null)
		{
			return false;
		}
		return cachedBotMemos.ContainsKey(memberIdx);
	}

	/// <summary>
	/// The first memo for a member is kept; later ones are ignored.
	/// </summary>
	public void AddBotMemo(long memberIdx, string memo)
	{
		if (IsCachedBotMemo(memberIdx))
		{
			return;
		}
		cachedBotMemos.Add(memberIdx, memo);
	}

	/// <summary>
	/// Returns an empty string when no memo is cached.
	/// </summary>
	public string GetBotMemo(long memberIdx)
	{
		if (IsCachedBotMemo(memberIdx))
		{
			return cachedBotMemos[memberIdx];
		}
		return string.Empty;
	}
}

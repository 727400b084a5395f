/*
 * Keeps the player's achievements and missions in step with play and the server. Init seeds state
 * from the server's statuses: rewarded ids go to completes, the rest and every unlocked table
 * entry to progressing, each also filed in updates under the eUpdateType that GetUpdateType gives
 * its type. A static On* trigger calls UpdateProgress for one eUpdateType, which updates each
 * filed achievement and either auto-completes it through AchievementService or marks it
 * rewardable. A successful completion moves the id to completes and starts the achievement it
 * unlocks. Daily and repeat missions stay out of progressing, in missions, filled from server
 * status.
 */
using UnityEngine;
using Marlboro;
using MaldivesUnity;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Marlboro.Achievement;
using Marlboro.DailyMission;
using Marlboro.MatchRound;
using Marlboro.Stat;
using Marlboro.Coach;
using Marlboro.UserData;
using Marlboro.StringTable;
using Marlboro.Rewards;
using Marlboro.GameItem;
/// <summary>
/// One instance through MonoSingleton; the static triggers and mission helpers reach its state
/// through instance, and most triggers return early when instance is null.
/// </summary>
public class AchievementManager : MonoSingleton<AchievementManager>
{
    /// <summary>
    /// Per-type progress check: reads the current source value, hands it to Refresh with isInit,
    /// and returns whether the achievement has reached completeCount. isInit is true on the pass
    /// Init makes over the update types, which is what lets the arcade win checks skip the
    /// selected-NPC test and read recorded bests instead of the match just played.
    /// </summary>
    public delegate bool UpdateFunction(Achievement a, bool isInit = false);
    /// <summary>
    /// Handler for Completed and BecameCompletable; receives the achievement id.
    /// </summary>
    public delegate void EventFunc(int id);

    #region UpdateFunction lookup tabl
    /// <summary>
    /// Static and built on first use by GetUpdateType, so every caller shares one table for the
    /// life of the process.
    /// </summary>
    static Dictionary<AchievementType, eUpdateType> updateTypeTable;
    /// <summary>
    /// Built on first use by GetUpdateFunction; it holds a different key set from updateTypeTable,
    /// so a type can have a function but no update type, or the reverse.
    /// </summary>
    static Dictionary<AchievementType, UpdateFunction> updateFuncTable;

    /// <summary>
    /// Names the game event that re-checks an achievement. AddWorking files each working
    /// achievement in updates under one of these, and UpdateProgress re-checks only the list for
    /// the value it is given. Invalid is 0, so it is also what GetUpdateType yields for an unmapped
    /// type.
    /// </summary>
    public enum eUpdateType
    {
        Invalid = 0,
        ChallengerMatch,
        ArcadeMatch,
        ArcadeMatchWin,
        RevengeMatch,
        RankerMatch,
        /// <summary>
        /// No AchievementType maps here and no trigger passes it.
        /// </summary>
        [Obsolete("deprecated")]
        SurvivalMatch,
        Item,
        AllMatch,
        Training,
        /// <summary>
        /// Only RentableDuration maps here and no static trigger passes it, so those achievements
        /// are re-checked only by Init's pass over the update types.
        /// </summary>
        Rentable,
        Invite,
        LoseGuide,
        EmployCoach,
        LootedGold,
        Etc,
        // 길드
        Clan,
        /// <summary>
        /// Only DAILY_MISSION_ALL_COMPLETED maps here; OnAlways re-checks it.
        /// </summary>
        Always,
        // 스킬
        Skill,
        SkillTraining,
        RewardBox,
        Vip,
        Alarm,
        /// <summary>
        /// Only ITEM_COSTUME_UNIQUE_MATCH maps here; OnUniqueAchievement sets its flag first, then
        /// re-checks.
        /// </summary>
        Unique,
    }

    /// <summary>
    /// Builds the table on the first call, then looks the type up. A type never added, such as
    /// TUTORIAL_COMPLETE, comes back as Invalid because TryGetValue leaves the default and Invalid
    /// is 0; AddWorking then files it under Invalid, which no trigger passes. Each type may be
    /// added once only: Dictionary.Add throws ArgumentException on a duplicate key, and that would
    /// break the first lookup.
    /// </summary>
    public static eUpdateType GetUpdateType(AchievementType type)
    {
        // 이 부분에 type별 targetType이 정의 되어 있어야 한다.
        if (updateTypeTable == null)
        {
            updateTypeTable = new Dictionary<AchievementType, eUpdateType>();

            //아케이드전 누가기록
            updateTypeTable.Add(AchievementType.ARCADE_MATCH_WIN, eUpdateType.ArcadeMatchWin);
            updateTypeTable.Add(AchievementType.ARCADE_MATCH_S_WIN, eUpdateType.ArcadeMatchWin);
            updateTypeTable.Add(AchievementType.ARCADE_MATCH_A_WIN, eUpdateType.ArcadeMatchWin);
            updateTypeTable.Add(AchievementType.ARCADE_MATCH_B_WIN, eUpdateType.ArcadeMatchWin);
            updateTypeTable.Add(AchievementType.CHALLENGER_COUNT, eUpdateType.ChallengerMatch);
            updateTypeTable.Add(AchievementType.CHALLENGER_LOOTING_4TIMES, eUpdateType.ChallengerMatch);
            updateTypeTable.Add(AchievementType.CHALLENGER_WINNINGSTREAK_3TIMES, eUpdateType.ChallengerMatch);
            updateTypeTable.Add(AchievementType.CHALLENGER_WIN_1TIME, eUpdateType.ChallengerMatch);
            updateTypeTable.Add(AchievementType.CHALLENGER_MATCHCLEAR_SSS, eUpdateType.ChallengerMatch);
            updateTypeTable.Add(AchievementType.CHALLENGER_MATCH_GRADE, eUpdateType.ChallengerMatch);

            updateTypeTable.Add(AchievementType.GLOVE_COLLECTING, eUpdateType.Item);
            updateTypeTable.Add(AchievementType.GLOVE_LEVELUP_MAX_TOTAL, eUpdateType.Item);
            updateTypeTable.Add(AchievementType.USE_ITEM_SUM, eUpdateType.Item);
            updateTypeTable.Add(AchievementType.USE_ITEM_ENERGY_RECOVERY_CANDY_SUM, eUpdateType.Item);
            updateTypeTable.Add(AchievementType.USE_ITEM_RAGE_CANDY_SUM, eUpdateType.Item);

            updateTypeTable.Add(AchievementType.PLAYER_LEVEL_REACH, eUpdateType.AllMatch);
            updateTypeTable.Add(AchievementType.RentableDuration, eUpdateType.Rentable);

            updateTypeTable.Add(AchievementType.INVITE_FRIEND_SUM, eUpdateType.Invite);
            updateTypeTable.Add(AchievementType.TRAINING_COMPLETE_SUM, eUpdateType.Training);

            // Stat and coach level types sit under Training, so OnTraining re-checks them along
            // with TRAINING_COMPLETE_SUM.
            updateTypeTable.Add(AchievementType.ALL_STATS_LEVEL_SUM, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.STATS_ARM_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.STATS_STAMINA_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.STATS_JAB_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.STATS_BODY_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_NINJA_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_REAPER_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_MAGICAN_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_MESSENGER_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_TYPHOON_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_LIGHTNING_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_DAWN_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_BLIZZARD_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_EMPEROR_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_STAR_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_MOON_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_SUN_LEVEL, eUpdateType.Training);
            updateTypeTable.Add(AchievementType.COACH_JUSTICE_LEVEL, eUpdateType.Training);

            updateTypeTable.Add(AchievementType.TUTORIAL_TIME_INC_LOSE, eUpdateType.LoseGuide);
            updateTypeTable.Add(AchievementType.EMPLOY_COACH, eUpdateType.EmployCoach);

            //복수전 누가기록
            updateTypeTable.Add(AchievementType.REVENGE_WIN_YEALLOW_COUNT, eUpdateType.RevengeMatch);
            updateTypeTable.Add(AchievementType.REVENGE_PLAY_TOTAL_COUNT, eUpdateType.RevengeMatch);

            updateTypeTable.Add(AchievementType.ARCADE_PLAY_TOTAL_COUNT, eUpdateType.ArcadeMatch);
            updateTypeTable.Add(AchievementType.RANKER_PLAY_TOTAL_COUNT, eUpdateType.RankerMatch);

            updateTypeTable.Add(AchievementType.GLOVE_LEVELUP_SUM, eUpdateType.Item);
            updateTypeTable.Add(AchievementType.GLOVE_COMBINE_SUM, eUpdateType.Item);
            updateTypeTable.Add(AchievementType.GLOVE_GACHA_TOTAL, eUpdateType.Item);
            updateTypeTable.Add(AchievementType.GLOVE_EQUIP_COST_MAX, eUpdateType.Item);

            // Looted gold is re-checked by OnLootedGold, apart from the match-end triggers.
            updateTypeTable.Add(AchievementType.MATCH_LOOT_GOLD_TOTAL, eUpdateType.LootedGold);
            updateTypeTable.Add(AchievementType.FRIEND_POINT_SEND_COUNT, eUpdateType.Etc);
            updateTypeTable.Add(AchievementType.PART_TIME_WORK_COUNT, eUpdateType.Etc);

            updateTypeTable.Add(AchievementType.DAILY_MISSION_ALL_COMPLETED, eUpdateType.Always);
            // Guild and clan-match types share Clan, which both OnRefreshClan and the end of a
            // CLAN_MATCH in OnMatchEnd trigger.
            updateTypeTable.Add(AchievementType.GUILD_JOIN, eUpdateType.Clan);
            updateTypeTable.Add(AchievementType.GUILD_TAP_REWARD, eUpdateType.Clan);
            updateTypeTable.Add(AchievementType.GUILD_GOLD_DONATE, eUpdateType.Clan);
            updateTypeTable.Add(AchievementType.CLAN_MATCH_ATTACK_TOTAL_COUNT, eUpdateType.Clan);
            updateTypeTable.Add(AchievementType.CLAN_MATCH_ATTACK_WIN_COUNT, eUpdateType.Clan);
            updateTypeTable.Add(AchievementType.GUILD_BATTLE_RESULT_VS5, eUpdateType.Clan);
            updateTypeTable.Add(AchievementType.GUILD_BATTLE_RESULT_VS10, eUpdateType.Clan);
            updateTypeTable.Add(AchievementType.GUILD_BATTLE_RESULT_VS30, eUpdateType.Clan);

            updateTypeTable.Add(AchievementType.TRAINING_SKILL_LEVEL_UP, eUpdateType.Skill);
            updateTypeTable.Add(AchievementType.USER_SKILL_POINT_SUM, eUpdateType.SkillTraining);
            updateTypeTable.Add(AchievementType.GAIN_SKILL_POINT_SUM, eUpdateType.SkillTraining);
            updateTypeTable.Add(AchievementType.USE_SKILL_POINT_SUM, eUpdateType.SkillTraining);

            updateTypeTable.Add(AchievementType.VIP_LEVEL_UP_STEP, eUpdateType.Vip);
            updateTypeTable.Add(AchievementType.WAITBOX_OPENING_COUNT, eUpdateType.RewardBox);
            updateTypeTable.Add(AchievementType.CROWNBOX_OPENING_COUNT, eUpdateType.RewardBox);

            // Filed under ChallengerMatch, so it is re-checked after each challenger match ends.
            updateTypeTable.Add(AchievementType.COMPLETE_PVP_BEST_WIN, eUpdateType.ChallengerMatch);
            updateTypeTable.Add(AchievementType.GLOVE_GRADE_SUM, eUpdateType.Item);
            updateTypeTable.Add(AchievementType.ARMOR_GRADE_SUM, eUpdateType.Item);
            updateTypeTable.Add(AchievementType.ALL_GLOVE_LEVEL_SUM, eUpdateType.Item);
            updateTypeTable.Add(AchievementType.ALL_ARMOR_LEVEL_SUM, eUpdateType.Item);

            updateTypeTable.Add(AchievementType.ALARM_SEQUENCE, eUpdateType.Alarm);
            updateTypeTable.Add(AchievementType.ITEM_COSTUME_UNIQUE_MATCH, eUpdateType.Unique);
        }

        // Invalid doubles as the not-found answer.
        eUpdateType r = eUpdateType.Invalid;
        updateTypeTable.TryGetValue(type, out r);
        return r;
    }

    /// <summary>
    /// Same lazy build as GetUpdateType; a type with no entry, such as RentableDuration, yields
    /// null. Keys here and in updateTypeTable are not the same set, so a new AchievementType needs
    /// an entry in both tables to have a function and to be re-checked by a trigger.
    /// </summary>
    public static UpdateFunction GetUpdateFunction(AchievementType type)
    {
        // 이 부분에 type별 targetType이 정의 되어 있어야 한다.
        if (updateFuncTable == null)
        {
            updateFuncTable = new Dictionary<AchievementType, UpdateFunction>();

            // 아케이드
            updateFuncTable.Add(AchievementType.ARCADE_MATCH_WIN, UpdateArcadeMatchWin);
            updateFuncTable.Add(AchievementType.ARCADE_MATCH_S_WIN, UpdateArcadeMatch_S_Win);
            updateFuncTable.Add(AchievementType.ARCADE_MATCH_A_WIN, UpdateArcadeMatch_A_Win);
            updateFuncTable.Add(AchievementType.ARCADE_MATCH_B_WIN, UpdateArcadeMatch_B_Win);
            // 도전전
            updateFuncTable.Add(AchievementType.CHALLENGER_LOOTING_4TIMES, UpdateChallengerMatchLooting);
            updateFuncTable.Add(AchievementType.CHALLENGER_COUNT, UpdateChallengerMatchCount);
            updateFuncTable.Add(AchievementType.CHALLENGER_WINNINGSTREAK_3TIMES, UpdateChallengerMatchWinningStreak);
            updateFuncTable.Add(AchievementType.CHALLENGER_WIN_1TIME, UpdateChallengerMatchWinCount);
            updateFuncTable.Add(AchievementType.CHALLENGER_MATCHCLEAR_SSS, UpdateChallengerMatchSSSWin);
            updateFuncTable.Add(AchievementType.CHALLENGER_MATCH_GRADE, UpdateChallengerMatchGrade);
            // 장비
            updateFuncTable.Add(AchievementType.GLOVE_COLLECTING, UpdateItemCollecting);
            updateFuncTable.Add(AchievementType.GLOVE_LEVELUP_MAX_TOTAL, UpdateGloveLevelupMaxTotal);
            updateFuncTable.Add(AchievementType.USE_ITEM_SUM, UpdateConsumeItemCount);
            updateFuncTable.Add(AchievementType.USE_ITEM_ENERGY_RECOVERY_CANDY_SUM, UpdateConsumeChocoBarItemCount);
            updateFuncTable.Add(AchievementType.USE_ITEM_RAGE_CANDY_SUM, UpdateConsumeRageItemCount);
            updateFuncTable.Add(AchievementType.PLAYER_LEVEL_REACH, UpdatePlayerLevelCount);

            updateFuncTable.Add(AchievementType.INVITE_FRIEND_SUM, UpdateInviteFriendTotal);
            updateFuncTable.Add(AchievementType.TRAINING_COMPLETE_SUM, UpdateTrainingTotal);
            updateFuncTable.Add(AchievementType.TUTORIAL_COMPLETE, UpdateTutorialCompleteState);

            // Every stat and coach level type shares UpdateStatsLevel, which picks the stat by
            // switching on achv.type.
            updateFuncTable.Add(AchievementType.COACH_EMPEROR_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.COACH_STAR_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.COACH_MOON_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.COACH_LIGHTNING_LEVEL, UpdateStatsLevel);

            updateFuncTable.Add(AchievementType.COACH_DAWN_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.COACH_BLIZZARD_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.COACH_SUN_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.COACH_JUSTICE_LEVEL, UpdateStatsLevel);

            updateFuncTable.Add(AchievementType.STATS_ARM_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.STATS_STAMINA_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.STATS_JAB_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.COACH_MAGICAN_LEVEL, UpdateStatsLevel);

            updateFuncTable.Add(AchievementType.COACH_MESSENGER_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.COACH_TYPHOON_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.STATS_BODY_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.COACH_NINJA_LEVEL, UpdateStatsLevel);
            updateFuncTable.Add(AchievementType.COACH_REAPER_LEVEL, UpdateStatsLevel);

            updateFuncTable.Add(AchievementType.ALL_STATS_LEVEL_SUM, UpdateAllStatsSumTotal);
            updateFuncTable.Add(AchievementType.TUTORIAL_TIME_INC_LOSE, UpdateLoseGuide);
            updateFuncTable.Add(AchievementType.EMPLOY_COACH, UpdateEmployCoach);
            updateFuncTable.Add(AchievementType.REVENGE_WIN_YEALLOW_COUNT, UpdateRevengeWin);
            updateFuncTable.Add(AchievementType.REVENGE_PLAY_TOTAL_COUNT, UpdateRevengePlay);
            updateFuncTable.Add(AchievementType.ARCADE_PLAY_TOTAL_COUNT, UpdateArcadePlay);
            updateFuncTable.Add(AchievementType.RANKER_PLAY_TOTAL_COUNT, UpdateRankerMatchPlay);
            updateFuncTable.Add(AchievementType.GLOVE_LEVELUP_SUM, UpdateBeforeGloveLevelUpCount);
            updateFuncTable.Add(AchievementType.GLOVE_COMBINE_SUM, UpdateGloveCombineCount);
            updateFuncTable.Add(AchievementType.GLOVE_GACHA_TOTAL, UpdateGloveGachaCount);
            updateFuncTable.Add(AchievementType.GLOVE_EQUIP_COST_MAX, UpdateGloveEquipCost);

            updateFuncTable.Add(AchievementType.MATCH_LOOT_GOLD_TOTAL, UpdateTotalLootedGold);
            updateFuncTable.Add(AchievementType.FRIEND_POINT_SEND_COUNT, UpdateFriendPointSendCount);
            updateFuncTable.Add(AchievementType.PART_TIME_WORK_COUNT, UpdatePartTimeCount);
            updateFuncTable.Add(AchievementType.DAILY_MISSION_ALL_COMPLETED, UpdateDailyMissionAllCompleted);

            updateFuncTable.Add(AchievementType.GUILD_JOIN, UpdateClanJoinCount);
            updateFuncTable.Add(AchievementType.GUILD_TAP_REWARD, UpdateBlackGoldRouletteCount);
            updateFuncTable.Add(AchievementType.GUILD_GOLD_DONATE, UpdateSendSpiritGoldCount);
            updateFuncTable.Add(AchievementType.CLAN_MATCH_ATTACK_TOTAL_COUNT, UpdateClanMatchAttackTotalCount);
            updateFuncTable.Add(AchievementType.CLAN_MATCH_ATTACK_WIN_COUNT, UpdateClanMatchAttackWinCount);
            updateFuncTable.Add(AchievementType.GUILD_BATTLE_RESULT_VS5, UpdateClanWarVs5TotalCount);
            updateFuncTable.Add(AchievementType.GUILD_BATTLE_RESULT_VS10, UpdateClanWarVs10TotalCount);
            updateFuncTable.Add(AchievementType.GUILD_BATTLE_RESULT_VS30, UpdateClanWarVs30TotalCount);

            updateFuncTable.Add(AchievementType.TRAINING_SKILL_LEVEL_UP, UpdateSkillLevel);
            updateFuncTable.Add(AchievementType.USE_SKILL_POINT_SUM, UpdateSkillTraining);
            updateFuncTable.Add(AchievementType.GAIN_SKILL_POINT_SUM, UpdateSkillGetSum);
            updateFuncTable.Add(AchievementType.USER_SKILL_POINT_SUM, UpdateSkillConsumeSum);

            updateFuncTable.Add(AchievementType.VIP_LEVEL_UP_STEP, UpdateVipLevelUp);
            updateFuncTable.Add(AchievementType.WAITBOX_OPENING_COUNT, UpdateWaitBox);
            updateFuncTable.Add(AchievementType.CROWNBOX_OPENING_COUNT, UpdateCrownBox);

            updateFuncTable.Add(AchievementType.COMPLETE_PVP_BEST_WIN, UpdateChallengerTrophyMax);
            updateFuncTable.Add(AchievementType.GLOVE_GRADE_SUM, UpdateGloveGradeUpCount);
            updateFuncTable.Add(AchievementType.ARMOR_GRADE_SUM, UpdateArmorGradeUpCount);
            updateFuncTable.Add(AchievementType.ALL_GLOVE_LEVEL_SUM, UpdateGloveLevelUpCount);
            updateFuncTable.Add(AchievementType.ALL_ARMOR_LEVEL_SUM, UpdateArmorLevelUpCount);

            updateFuncTable.Add(AchievementType.ALARM_SEQUENCE, UpdateAlarmSequence);
            updateFuncTable.Add(AchievementType.ITEM_COSTUME_UNIQUE_MATCH, UpdateUniqueAchievement);
        }

        // Stays null for an unmapped type.
        UpdateFunction r = null;
        updateFuncTable.TryGetValue(type, out r);
        return r;
    }
    #endregion

    /// <summary>
    /// Read through PlayLogManager.instance on every access, so each update function sees the log
    /// as it stands at call time.
    /// </summary>
    protected static PlayLogManager logManager { get { return PlayLogManager.instance; } }
    #region update function
    /// <summary>
    /// Progress is the player's level as it stands: at level 12 with completeCount 10 the check
    /// returns true. Like most functions here, it returns currentCount compared with completeCount
    /// after Refresh, so the answer follows what Refresh stored rather than the raw value.
    /// </summary>
    private static bool UpdatePlayerLevelCount(Achievement achv, bool isInit = false)
    {
        achv.Refresh(PCDataManager.instance.level, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateGloveLevelupMaxTotal(Achievement achv, bool isInit = false)
    {
        // Progress is the logged item level-up count.
        int value = (int)logManager.GetValue(PlayLogType.ItemLevelUpCount);
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateConsumeItemCount(Achievement achv, bool isInit = false)
    {
        // Sum of both gauge items used: 4 green and 6 red give 10.
        int value = (int)(logManager.GetValue(PlayLogType.ConsumeItemMaxEnergyGreenGauge) +
            logManager.GetValue(PlayLogType.ConsumeItemMaxEnergyRedGauge));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateConsumeChocoBarItemCount(Achievement achv, bool isInit = false)
    {
        // Green gauge items only; the rage variant below reads the red gauge.
        int value = (int)(logManager.GetValue(PlayLogType.ConsumeItemMaxEnergyGreenGauge));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateConsumeRageItemCount(Achievement achv, bool isInit = false)
    {
        int value = (int)(logManager.GetValue(PlayLogType.ConsumeItemMaxEnergyRedGauge));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateBeforeGloveLevelUpCount(Achievement achv, bool isInit = false)
    {
        return false;
    }

    private static bool UpdateGloveLevelUpCount(Achievement achv, bool isInit = false)
    {
        // SubCondition is the log sub key, parsed as a short; short.Parse throws on a non-numeric
        // or out-of-range value, and nothing here catches it. The armor and grade variants below
        // read their own log types the same way.
        int value = (int)(logManager.GetValue(PlayLogType.GloveLevelUpCount, (short)(short.Parse(achv.data.SubCondition))));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateArmorLevelUpCount(Achievement achv, bool isInit = false)
    {
        int value = (int)(logManager.GetValue(PlayLogType.ArmorLevelUpCount, (short)(short.Parse(achv.data.SubCondition))));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateGloveGradeUpCount(Achievement achv, bool isInit = false)
    {
        int value = (int)(logManager.GetValue(PlayLogType.GloveGradeUpCount, (short)(short.Parse(achv.data.SubCondition))));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateArmorGradeUpCount(Achievement achv, bool isInit = false)
    {
        int value = (int)(logManager.GetValue(PlayLogType.ArmorGradeUpCount, (short)(short.Parse(achv.data.SubCondition))));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateGloveCombineCount(Achievement achv, bool isInit = false)
    {
        // Progress is the logged glove combine count.
        int value = (int)(logManager.GetValue(PlayLogType.GloveCombineCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateGloveGachaCount(Achievement achv, bool isInit = false)
    {
        // Progress is the logged gacha item count.
        int value = (int)(logManager.GetValue(PlayLogType.GachaItemCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateGloveEquipCost(Achievement achv, bool isInit = false)
    {
        // Without GameItemManager this returns false and leaves the count unchanged; otherwise
        // progress is the highest glove cost it reports.
        if (!GameItemManager.available)
        {
            return false;
        }
        achv.Refresh(GameItemManager.instance.GetGloveCostMax(), isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateTotalLootedGold(Achievement achv, bool isInit = false)
    {
        // Total gold acquired, from the play log.
        int value = (int)(logManager.GetValue(PlayLogType.GoldAcquireCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateFriendPointSendCount(Achievement achv, bool isInit = false)
    {
        // Logged count of friend points sent.
        int value = (int)(logManager.GetValue(PlayLogType.FriendPointSendCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdatePartTimeCount(Achievement achv, bool isInit = false)
    {
        // Logged part-time work count.
        int value = (int)(logManager.GetValue(PlayLogType.PartTimeWorkCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateDailyMissionAllCompleted(Achievement achv, bool isInit = false)
    {
        // Returns false without touching the count when the manager is absent, since the missions
        // are checked through instance.
        if (AchievementManager.instance == null)
        {
            return false;
        }

        // Today's daily mission set from the table, made into a list from a fresh
        // DailyMissionStatus; an empty or null list ends with false and no Refresh.
        DailyMissionData missionData = DailyMissionTable.Instance.GetTodayMission();

        List<RepeatAchievementStatus> curMissions = missionData.MakeMissionList(new DailyMissionStatus());
        if (curMissions == null || curMissions.Count <= 0)
        {
            return false;
        }

        // 일단 모든 미션을 체크하고 받을 수 있거나 받은 미션 수가 achv.completeCount보다 같거나 많으면 업적 갱신
        int completedCount = 0;
        // A mission counts when it is claimable now or already rewarded; a daily mission rewarded
        // today still counts even though CanComplete turns false for it. With 5 missions, 3
        // claimable and 1 rewarded, completedCount is 4, which meets completeCount 4.
        for (int i = 0; i < curMissions.Count; i++)
        {
            if (AchievementManager.instance.CanComplete(curMissions[i].AchievementID) ||
                AchievementManager.instance.IsRewarded(curMissions[i].AchievementID))
            {
                completedCount++;
            }
        }

        achv.Refresh(completedCount, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateLoseGuide(Achievement achv, bool isInit = false)
    {
        // Losses in arcade and challenger matches together: 2 arcade and 3 challenger losses give
        // 5.
        int lose = (int)(
            logManager.GetValue(PlayLogType.ArcadeLoseCount) +
            logManager.GetValue(PlayLogType.ChallengerLoseMatchTypeCount));

        achv.Refresh(lose, isInit);
        if (achv.currentCount >= achv.completeCount) return true;
        return false;
    }

    private static bool UpdateInviteFriendTotal(Achievement achv, bool isInit = false)
    {
        // Stays 0 when PCDataManager isn't available, so Refresh still runs, with 0.
        long inviteCount = 0;
        if (PCDataManager.available)
        {
            inviteCount = PCDataManager.instance.inviteCount;
        }

        achv.Refresh((int)inviteCount, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateTrainingTotal(Achievement achv, bool isInit = false)
    {
        int value = (int)(logManager.GetValue(PlayLogType.TrainingCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateTutorialCompleteState(Achievement achv, bool isInit = false)
    {
        // Reads no source and doesn't call Refresh; it only reports whether the count already held
        // reaches completeCount.
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateAllStatsSumTotal(Achievement achv, bool isInit = false)
    {
        // Without player data or stats it returns false and leaves the count alone.
        if (PCDataManager.available && PCDataManager.instance.stats != null)
        {
            // Returns false unless there is one stat per StatType value, so a partly loaded stats
            // set never yields a low sum.
            if (System.Enum.GetValues(typeof(StatType)).Length != PCDataManager.instance.stats.Count)
            {
                return false;
            }

            int sumLevel = 0;
            // Sums the level of each stat by casting the index to StatType, which reaches every
            // stat only when StatType's values run from 0 to Count-1. Levels 3, 2, 5 and 1 give
            // 11.
            for (int i = 0; i < PCDataManager.instance.stats.Count; i++)
            {
                sumLevel += PCDataManager.instance.stats.GetStatLevel((StatType)i);
            }

            achv.Refresh(sumLevel, isInit);
            return achv.currentCount >= achv.completeCount;
        }

        return false;
    }

    private static bool UpdateChallengerMatchGrade(Achievement achv, bool isInit = false)
    {
        // Progress is the logged challenger fight grade value.
        int value = (int)(logManager.GetValue(PlayLogType.ChallengerAcquireFightGrade));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateChallengerMatchSSSWin(Achievement achv, bool isInit = false)
    {
        // Logged count of challenger wins at the graded match type.
        int value = (int)(logManager.GetValue(PlayLogType.ChallengerWinMatchTypeGradeCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateArcadeMatch_S_Win(Achievement achv, bool isInit = false)
    {
        // SubCondition names the NPC; a value that short.TryParse rejects returns false at once.
        short npcID = 0;
        if (!short.TryParse(achv.data.SubCondition, out npcID))
        {
            return false;
        }

        MatchResultGradeData currGrade = null;
        int currGradeIndex = 0;

        // Outside Init the check applies only right after a match against that same NPC; any other
        // selected NPC, or none, returns false.
        if (!isInit)
        {
            // 해당 NPC 상대로만 판단
            NpcCharacterData npcData = Npc.instance.selected;
            if (npcData == null || npcData.npcID != npcID)
            {
                return false;
            }
        }

        try
        {
            if (!isInit)
            {
                // Daily and repeat missions judge the match just played, taking the grade index
                // for this match's total score, and a missing game result returns false. Other
                // achievements, and every Init call, use the best grade index logged against the
                // NPC.
                if (achv.data.missionType == MissionType.Repeat ||
                    achv.data.missionType == MissionType.Daily)
                {
                    GameResultMode gameResult = GameManager.instance.curGameMode as GameResultMode;
                    if (gameResult == null || gameResult.matchResult == null)
                    {
                        return false;
                    }
                    // 일일/반복 미션은 이번 판 데이터로만 판단
                    currGradeIndex = MatchResultGradeTable.Instance.GetGradeIndex(gameResult.matchResult.TOTAL_ACQUIRE_SCORE);
                }
                else
                {
                    // 업적은 체크해야 하는 NPC ID를 만족하는 최고 랭크
                    currGradeIndex = (int)logManager.GetValue(PlayLogType.ArcadeWinHighLevelNpc, npcID);
                }
            }
            else
            {
                // 업적은 체크해야 하는 NPC ID를 만족하는 최고 랭크
                currGradeIndex = (int)logManager.GetValue(PlayLogType.ArcadeWinHighLevelNpc, npcID);
            }

            // Turns the index into a grade row; if anything here throws, the catch below returns
            // false.
            currGrade = MatchResultGradeTable.Instance.GetItem(currGradeIndex);

            // S랭크
            if (currGrade.Grade == MatchResultGrade.S && 
                achv.type == AchievementType.ARCADE_MATCH_S_WIN)
            {
                int refreshedValue = 0;
                // Missions add one to currentCount plus baseCount outside Init, so with
                // currentCount 2 and baseCount 0 the new value is 3, which meets completeCount 3;
                // on Init no increment is made. Other achievements jump straight to completeCount.
                if (achv.data.missionType == MissionType.Repeat ||
                    achv.data.missionType == MissionType.Daily)
                {
                    refreshedValue = achv.currentCount + achv.baseCount;
                    if (!isInit)
                    {
                        ++refreshedValue;
                    }
                }
                else
                {
                    refreshedValue = achv.completeCount;
                }
                achv.Refresh(refreshedValue, isInit);
                // Compares the fresh value itself rather than currentCount after Refresh.
                return refreshedValue >= achv.completeCount;
            }
            return false;
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    private static bool UpdateArcadeMatch_A_Win(Achievement achv, bool isInit = false)
    {
        short npcID = 0;
        if (!short.TryParse(achv.data.SubCondition, out npcID))
        {
            return false;
        }

        if (!isInit)
        {
            // 해당 NPC 상대로만 판단
            NpcCharacterData npcData = Npc.instance.selected;
            if (npcData == null || npcData.npcID != npcID)
            {
                return false;
            }
        }

        // 업적은 체크해야 하는 NPC ID를 만족하는 최고 랭크
        int currGradeIndex = (int)logManager.GetValue(PlayLogType.ArcadeWinHighLevelNpc, npcID);

        MatchResultGradeData currGrade = null;

        currGrade = MatchResultGradeTable.Instance.GetItem(currGradeIndex);
        // No grade row for the index returns false.
        if (currGrade == null)
        {
            return false;
        }

        // A랭크 이상
        if ((int)currGrade.Grade >= (int)MatchResultGrade.A &&
            achv.type == AchievementType.ARCADE_MATCH_A_WIN)
        {
            // A one-shot: the count goes straight to completeCount, so the first qualifying grade
            // completes it.
            int refreshedValue = achv.completeCount;
            achv.Refresh(refreshedValue, isInit);
            return refreshedValue >= achv.completeCount;
        }
        return false;
    }

    private static bool UpdateArcadeMatch_B_Win(Achievement achv, bool isInit = false)
    {
        short npcID = 0;
        if (!short.TryParse(achv.data.SubCondition, out npcID))
        {
            return false;
        }

        if (!isInit)
        {
            // 해당 NPC 상대로만 판단
            NpcCharacterData npcData = Npc.instance.selected;
            if (npcData == null || npcData.npcID != npcID)
            {
                return false;
            }
        }

        // 업적은 체크해야 하는 NPC ID를 만족하는 최고 랭크
        int currGradeIndex = (int)logManager.GetValue(PlayLogType.ArcadeWinHighLevelNpc, npcID);

        MatchResultGradeData currGrade = null;

        currGrade = MatchResultGradeTable.Instance.GetItem(currGradeIndex);
        if (currGrade == null)
        {
            return false;
        }

        // B랭크 이상
        if ((int)currGrade.Grade >= (int)MatchResultGrade.B &&
            achv.type == AchievementType.ARCADE_MATCH_B_WIN)
        {
            int refreshedValue = achv.completeCount;
            achv.Refresh(refreshedValue, isInit);
            return refreshedValue >= achv.completeCount;
        }
        return false;
    }

    private static bool UpdateArcadeMatchWin(Achievement achv, bool isInit = false)
    {
        int npcID = 0;
        // SubCondition is the NPC id; empty or non-numeric returns false without Refresh.
        if (string.IsNullOrEmpty(achv.data.SubCondition))
        {
            return false;
        }

        if (!int.TryParse(achv.data.SubCondition, out npcID))
        {
            return false;
        }

        if (!isInit)
        {
            // 해당 NPC 상대로만 판단
            NpcCharacterData npcData = Npc.instance.selected;
            if (npcData == null || npcData.npcID != npcID)
            {
                return false;
            }
        }

        // Asks the player data whether this NPC is cleared; when it isn't, the count is left as is
        // and the result is false.
        bool isClear = PCDataManager.instance.IsClearNpc(npcID);
        int refreshedValue;

        if (isClear)
        {
            // Missions count each clear outside Init: currentCount 1 plus baseCount 0 plus one
            // gives 2. Other achievements are set to completeCount.
            if (achv.data.missionType == MissionType.Repeat ||
                achv.data.missionType == MissionType.Daily)
            {
                refreshedValue = achv.currentCount + achv.baseCount;
                if (!isInit)
                {
                    ++refreshedValue;
                }
            }
            else
            {
                refreshedValue = isClear ? achv.completeCount : 0;
            }
            achv.Refresh(refreshedValue, isInit);
            return refreshedValue >= achv.completeCount;
        }
        return false;
    }

    private static bool UpdateChallengerMatchCount(Achievement achv, bool isInit = false)
    {
        // All challenger matches played, as wins plus losses: 7 wins and 5 losses give 12.
        int value = (int)(logManager.GetValue(PlayLogType.ChallengerWinMatchTypeCount) +
            logManager.GetValue(PlayLogType.ChallengerLoseMatchTypeCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateChallengerMatchWinCount(Achievement achv, bool isInit = false)
    {
        int value = (int)(logManager.GetValue(PlayLogType.ChallengerWinMatchTypeCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateChallengerMatchWinningStreak(Achievement achv, bool isInit = false)
    {
        // Progress is the logged challenger win streak.
        int value = (int)(logManager.GetValue(PlayLogType.ChallengerMatchWinStreakCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateChallengerMatchLooting(Achievement achv, bool isInit = false)
    {
        // Logged uses of the looting skill.
        int value = (int)(logManager.GetValue(PlayLogType.LootingSkillUseCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateItemCollecting(Achievement achv, bool isInit = false)
    {
        // AchievementValue names the item collection; int.Parse throws on a non-numeric value, and
        // a missing collection or item list returns false without Refresh.
        int collectionID = int.Parse(achv.data.AchievementValue);
        AchievementCollectData collectionData = AchievementTable.Instance.GetItemCollection(collectionID);
        if (collectionData == null || collectionData.CollectList == null)
        {
            return false;
        }

        int completeItemCount = 0;
        // Counts collection items the inventory reports as purchased: 3 of 5 owned gives 3.
        for (int i = 0; i < collectionData.CollectList.Count; i++)
        {
            if (MaldivesInventory.IsPurchasedItem(collectionData.CollectList[i]))
            {
                completeItemCount++;
            }
        }

        achv.Refresh(completeItemCount, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateStatsLevel(Achievement achv, bool isInit = false)
    {
        // Refreshes from the one stat that matches the type. A type with no case here leaves the
        // count untouched and only the comparison runs.
        switch (achv.type)
        {
            case AchievementType.STATS_ARM_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.ARM].STAT_LEVEL, isInit);
                break;
            case AchievementType.STATS_STAMINA_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.STAMINA].STAT_LEVEL, isInit);
                break;
            case AchievementType.STATS_JAB_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.JAB].STAT_LEVEL, isInit);
                break;
            case AchievementType.STATS_BODY_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.BODY].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_NINJA_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.NINJA].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_REAPER_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.REAPER].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_MAGICAN_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.MAGICAN].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_MESSENGER_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.MESSENGER].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_TYPHOON_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.TYPHOON].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_LIGHTNING_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.LIGHTNING].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_DAWN_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.DAWN].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_BLIZZARD_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.BLIZZARD].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_EMPEROR_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.EMPEROR].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_STAR_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.STAR].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_MOON_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.MOON].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_SUN_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.SUN].STAT_LEVEL, isInit);
                break;
            case AchievementType.COACH_JUSTICE_LEVEL:
                achv.Refresh(PCDataManager.instance.stats[StatType.JUSTICE].STAT_LEVEL, isInit);
                break;
        }
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateEmployCoach(Achievement achv, bool isInit = false)
    {
        // AchievementValue is parsed as the training type whose coach is checked; int.Parse throws
        // on a non-numeric value.
        int trainingType = int.Parse(achv.data.AchievementValue);
        CoachStatus coachStatus = TrainingManager.instance.GetCoachStatus(trainingType);
        // No coach status, or level 0, counts as not employed: false without Refresh.
        if (coachStatus == null || coachStatus.CurrentLevel == 0)
        {
            return false;
        }
        // Employing completes it outright by setting the count to completeCount.
        achv.Refresh(achv.completeCount, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 복수전 승수
    private static bool UpdateRevengeWin(Achievement achv, bool isInit = false)
    {
        int value = (int)(logManager.GetValue(PlayLogType.RevengeVictoryMatchTypeCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 복수전 횟수
    private static bool UpdateRevengePlay(Achievement achv, bool isInit = false)
    {
        // Wins plus losses, so every revenge match played counts once: 3 wins and 2 losses give 5.
        int value = (int)(logManager.GetValue(PlayLogType.RevengeVictoryMatchTypeCount) +
            logManager.GetValue(PlayLogType.RevengeFailMatchTypeCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 아케이드 횟수
    private static bool UpdateArcadePlay(Achievement achv, bool isInit = false)
    {
        // Arcade wins plus losses.
        int value = (int)(logManager.GetValue(PlayLogType.ArcadeWinCount) +
            logManager.GetValue(PlayLogType.ArcadeLoseCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 랭커전 횟수
    private static bool UpdateRankerMatchPlay(Achievement achv, bool isInit = false)
    {
        // Ranker wins plus losses.
        int value = (int)(logManager.GetValue(PlayLogType.RankerWinMatchTypeCount) +
            logManager.GetValue(PlayLogType.RankerLoseMatchTypeCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 길드 가입
    private static bool UpdateClanJoinCount(Achievement achv, bool isInit = false)
    {
        // Logged clan joins.
        int value = (int)logManager.GetValue(PlayLogType.ClanTypeJoinCount);
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 길드 추첨
    private static bool UpdateBlackGoldRouletteCount(Achievement achv, bool isInit = false)
    {
        int value = (int)logManager.GetValue(PlayLogType.ClanBlackGoldRouletteCount);
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 길드 정령
    private static bool UpdateSendSpiritGoldCount(Achievement achv, bool isInit = false)
    {
        int value = (int)logManager.GetValue(PlayLogType.ClanSpiritSendGoldCount);
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 전격지 누경투
    private static bool UpdateClanMatchAttackTotalCount(Achievement achv, bool isInit = false)
    {
        // Attack wins plus losses, so each clan-match attack counts once whatever its result.
        int value = (int)(logManager.GetValue(PlayLogType.ClanMatchAttackWinCount) +
            logManager.GetValue(PlayLogType.ClanMatchAttackLoseCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 전격지 승리
    private static bool UpdateClanMatchAttackWinCount(Achievement achv, bool isInit = false)
    {
        int value = (int)logManager.GetValue(PlayLogType.ClanMatchAttackWinCount);
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 길드전 vs5
    private static bool UpdateClanWarVs5TotalCount(Achievement achv, bool isInit = false)
    {
        // Every vs5 clan war result counts: 2 wins, 1 draw and 3 losses give 6. The vs10 and vs30
        // checks below sum the same three results from their own logs.
        int value = (int)(logManager.GetValue(PlayLogType.ClanMatchVs5W5WinCount) +
            logManager.GetValue(PlayLogType.ClanMatchVs5W5DrawCount) +
            logManager.GetValue(PlayLogType.ClanMatchVs5W5LoseCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 길드전 vs10
    private static bool UpdateClanWarVs10TotalCount(Achievement achv, bool isInit = false)
    {
        int value = (int)(logManager.GetValue(PlayLogType.ClanMatchVs10W10WinCount) +
            logManager.GetValue(PlayLogType.ClanMatchVs10W10DrawCount) +
            logManager.GetValue(PlayLogType.ClanMatchVs10W10LoseCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 길드전 vs30
    private static bool UpdateClanWarVs30TotalCount(Achievement achv, bool isInit = false)
    {
        int value = (int)(logManager.GetValue(PlayLogType.ClanMatchVs30W30WinCount) +
            logManager.GetValue(PlayLogType.ClanMatchVs30W30DrawCount) +
            logManager.GetValue(PlayLogType.ClanMatchVs30W30LoseCount));
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 스킬 레벨
    private static bool UpdateSkillLevel(Achievement achv, bool isInit = false)
    {
        // SubCondition is the skill id; empty, non-numeric, or a skill the player lacks all return
        // false without Refresh. Unlike most functions here, the result compares the fresh total
        // level itself with completeCount rather than currentCount after Refresh.
        int skillID;
        int refreshValue;

        if (string.IsNullOrEmpty(achv.data.SubCondition))
        {
            return false;
        }

        if (!int.TryParse(achv.data.SubCondition, out skillID))
        {
            return false;
        }

        var skillItem = GameManager.player.GetSkillItem(skillID);
        if (skillItem == null)
        {
            return false;
        }

        refreshValue = skillItem.GetSkillTotalLevel();

        achv.Refresh(refreshValue, isInit);
        return refreshValue >= achv.completeCount;
    }

    // 스킬 총 레벨
    private static bool UpdateSkillTotalLevel(Achievement achv, bool isInit = false)
    {
        int skillID;
        int refreshValue;

        if (string.IsNullOrEmpty(achv.data.SubCondition))
        {
            return false;
        }

        if (!int.TryParse(achv.data.SubCondition, out skillID))
        {
            return false;
        }

        var skillItem = GameManager.player.GetSkillItem(skillID);
        if (skillItem == null)
        {
            return false;
        }

        refreshValue = skillItem.GetSkillTotalLevel();

        achv.Refresh(refreshValue, isInit);
        return refreshValue >= achv.completeCount;
    }

    // 스킬훈련소 스킬포인트 총 사용량
    private static bool UpdateSkillTraining(Achievement achv, bool isInit = false)
    {
        // Logged skill training points used.
        int refreshValue = (int)logManager.GetValue(PlayLogType.SkillTrainingPointUsed);
        achv.Refresh(refreshValue, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 스킬 포인트 누적
    private static bool UpdateSkillGetSum(Achievement achv, bool isInit = false)
    {
        int refreshValue = (int)logManager.GetValue(PlayLogType.SkillAcquirePoint);
        achv.Refresh(refreshValue, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 스킬 사용 포인트
    private static bool UpdateSkillConsumeSum(Achievement achv, bool isInit = false)
    {
        int refreshValue = (int)logManager.GetValue(PlayLogType.UseSkillPointCount);
        achv.Refresh(refreshValue, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // VIP등급 달성 단계
    private static bool UpdateVipLevelUp(Achievement achv, bool isInit = false)
    {
        // SubCondition is parsed with int.Parse, which throws on a non-numeric value, and passed
        // to GetVipLevel; progress is whatever level that returns.
        VipManager manager = VipManager.instance;
        int alwaysFirstVipLv = int.Parse(achv.data.SubCondition);
        achv.Refresh(manager.GetVipLevel(alwaysFirstVipLv), isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 은상자 누적 오픈 수
    private static bool UpdateWaitBox(Achievement achv, bool isInit = false)
    {
        // Logged opening count for this box kind; UpdateCrownBox reads the crown box log the same
        // way.
        int refreshValue = (int)logManager.GetValue(PlayLogType.WaitBoxOpenCount);
        achv.Refresh(refreshValue, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 금상자 누적 오픈 수
    private static bool UpdateCrownBox(Achievement achv, bool isInit = false)
    {
        int refreshValue = (int)logManager.GetValue(PlayLogType.CrownBoxOpenCount);
        achv.Refresh(refreshValue, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    // 챌린저전 최대 승리 단계
    private static bool UpdateChallengerTrophyMax(Achievement achv, bool isInit = false)
    {
        // Progress is the logged challenger maximum win count.
        int refreshValue = (int)logManager.GetValue(PlayLogType.ChallengerWinMaxCount);
        achv.Refresh(refreshValue, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    private static bool UpdateAlarmSequence(Achievement achv, bool isInit = false)
    {
        // Progress is how many alarm achievements are complete: SetAlarmComplete adds to
        // alarmComplete and SetAlarmWorking takes out, so 4 completed alarm achievements give 4.
        int value = AchievementManager.instance.alarmComplete.Count;
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }

    /// 달성 기록은 completedUniqueAchievements로 관리한다
    private static bool UpdateUniqueAchievement(Achievement achv, bool isInit = false)
    {
        // 1 once OnUniqueAchievement has flagged this id, else 0; an unflagged id or an absent
        // manager gives 0.
        int value = 0;
        if (AchievementManager.instance != null &&
            AchievementManager.instance.completedUniqueAchievements.ContainsKey(achv.id))
        {
            value = AchievementManager.instance.completedUniqueAchievements[achv.id] ? 1 : 0;
        }
        achv.Refresh(value, isInit);
        return achv.currentCount >= achv.completeCount;
    }
    #endregion

    /// <summary>
    /// Raised after a successful server completion, once the id is in completes and no longer
    /// rewardable.
    /// </summary>
    public event EventFunc Completed;

    /// <summary>
    /// Raised from UpdateProgress for each re-checked achievement that can complete, on every pass
    /// it is re-checked, not only the first.
    /// </summary>
    public event EventFunc BecameCompletable;

    /// <summary>
    /// PLAYER_LEVEL_REACH achievements keyed by the level parsed from their value; several may
    /// share a level. Filled once by InitLevelupAchievements.
    /// </summary>
    protected SortedList<int, List<AchievementData>> levelupAchievements = new SortedList<int, List<AchievementData>>();

    /// <summary>
    /// Ids that can complete but wait for the player to claim them; kept in step with
    /// NotificationExtension's achievement flags by AddRewardable and RemoveRewardable.
    /// </summary>
    protected HashSet<int> rewardables = new HashSet<int>();

    /// <summary>
    /// Working achievements grouped by the eUpdateType that re-checks them; AddWorking adds,
    /// RemoveWorking removes, and UpdateProgress walks one list.
    /// </summary>
    protected Dictionary<eUpdateType, List<Achievement>> updates = new Dictionary<eUpdateType, List<Achievement>>();

    /// <summary>
    /// Working achievements by id that are neither daily nor repeat missions; GetAchievement looks
    /// here before missions.
    /// </summary>
    Dictionary<int, Achievement> progressing = new Dictionary<int, Achievement>();

    /// <summary>
    /// Auto-completing achievements that became completable during an ArcadeMatchWin update, kept
    /// for GetAutoReceiveAchievement until OnArcadeAutoReceiveClear empties it.
    /// </summary>
    Dictionary<int, Achievement> arcadeAutoReceive = new Dictionary<int, Achievement>();

    /// <summary>
    /// Flags set by OnUniqueAchievement and read by UpdateUniqueAchievement.
    /// </summary>
    Dictionary<int, bool> completedUniqueAchievements = new Dictionary<int, bool>();

    /// <summary>
    /// Alarm achievement ids that are done; its size is the progress of ALARM_SEQUENCE.
    /// </summary>
    HashSet<int> alarmComplete = new HashSet<int>();

    /// <summary>
    /// Alarm achievements still being worked on, sorted by id so GetAlarmWorking finds the lowest
    /// first.
    /// </summary>
    SortedList<int, Achievement> alarmWorking = new SortedList<int, Achievement>();

    /// <summary>
    /// Rewarded ids; only AddComplete adds to it.
    /// </summary>
    HashSet<int> completes = new HashSet<int>();

    /// <summary>
    /// Ids found still working while an achievement they unlock is already rewarded;
    /// ResolveConflicts asks the server to force-complete them and drops each on success.
    /// </summary>
    HashSet<int> conflicts = new HashSet<int>();

    // The daily and repeat missions with the progress the server last told, and today's rewarded daily missions.
    Dictionary<int, Achievement> missions = new Dictionary<int, Achievement>();

    /// <summary>
    /// An id leaves this set whenever the server reports it as anything but a daily rewarded today,
    /// so CanComplete and IsRewarded follow the latest status.
    /// </summary>
    HashSet<int> missionRewarded = new HashSet<int>();

    /// <summary>
    /// Mission ids for the popup by MissionType, rebuilt by InitMissionList after each
    /// RequestMissionList.
    /// </summary>
    protected Dictionary<MissionType, List<int>> _curMissionList = new Dictionary<MissionType, List<int>>();
    public Dictionary<MissionType, List<int>> CurMissionList
    {
        get { return _curMissionList; }
    }

    public readonly int DailyMissionRewardedStatusValue = -1;

    private readonly string _missionToastKey = "mission_{0}";

    public static bool Exists(int id)
    {
        // True when the achievement table holds this id.
        return Marlboro.Xml.BaseTable<int, AchievementData, AchievementContainer, AchievementTable>.Instance.Exists(id);
    }

    static Achievement Create(AchievementData data)
    {
        var a = new Achievement(data);
        return a;
    }

    void InitLevelupAchievements()
    {
        // Runs once: a filled index is kept as is.
        if (levelupAchievements.Count > 0)
            return;

        foreach (var data in AchievementTable.Items.Values) {
            if (data.AchievementType == AchievementType.PLAYER_LEVEL_REACH) {
                // The key is the completion count parsed from AchievementValue, so an achievement
                // for reaching level 10 sits under 10.
                var key = Achievement.ParseCompleteCount(data.AchievementValue, data);
                if (levelupAchievements.ContainsKey(key))
                    levelupAchievements[key].Add(data);
                else {
                    var s = new List<AchievementData>();
                    s.Add(data);
                    levelupAchievements.Add(key, s);
                }
            }
        }
    }

    public override void Init(Intent it)
    {
        // The intent must hold the server's status list under ACHIEVEMENTS. Statuses whose ids are
        // missing from the table are skipped.
        var achievementsStatus = it["ACHIEVEMENTS"] as List<AchievementStatus>;

        foreach (var status in achievementsStatus)
        {
            AchievementData d = null;
            AchievementTable.Items.TryGetValue(status.AchievementID, out d);

            if (d == null)
            {
                continue;
            }

            // Rewarded statuses go to completes; the others start being worked on.
            if (status.isRewarded)
            {
                AddComplete(status.AchievementID);
            }
            else
            {
                AddWorking(status.AchievementID);
            }
        }

        // Runs after the statuses so completes already holds every rewarded id; it marks their
        // prerequisites complete too, or records a conflict.
        InitContinuous();

        // Then starts every achievement not yet rewarded whose prerequisite is rewarded or isn't a
        // table id; AddWorking ignores ids already working and daily or repeat missions.
        foreach (var data in AchievementTable.Items.Values)
        {
            if (IsRewarded(data.AchievementID))
                continue;

            if (!IsUnlocked(data.UnlockID))
            {
                continue;
            }

            AddWorking(data.AchievementID);
        }

        InitLevelupAchievements();
        InitArcadeRewardData();

        // One pass over the update types EnumUtil lists, with isInit true, brings each working
        // achievement's count in line with stored data; any that can already complete are
        // auto-completed or marked rewardable here.
        foreach (eUpdateType t in EnumUtil<eUpdateType>.Instance.EnumValues)
        {
            UpdateProgress(t, true);
        }

        // Mission lists come last, from the server, since they read the working achievements set
        // up above.
        RequestMissionList(null);
    }

    /// <summary>
    /// The mission popup's lists: the repeat missions' and today's daily missions' progress asked of the server,
    /// then the lists made with the continuous missions being worked on; onLoaded after.
    /// </summary>
    public void RequestMissionList(Action onLoaded)
    {
        // Asks for repeat status first, then daily; either failure shows the server popup and
        // onLoaded is not called. Both status lists are applied before the lists are built,
        // because CheckCurrectMission only keeps ids GetAchievement can find.
        AchievementService.LoadRepeatAchievement((repeatResult, repeatList) =>
        {
            if (!repeatResult.isSuccess)
            {
                OnLoadAchievementFailed(repeatResult);
                return;
            }
            DailyMissionService.RequestGetDailyMission((dailyResult, dailyStatus) =>
            {
                if (!dailyResult.isSuccess)
                {
                    OnLoadAchievementFailed(dailyResult);
                    return;
                }
                SetMissionStatus(repeatList);
                SetMissionStatus(dailyStatus.statusList);

                // Continuous entries are every working achievement in progressing, by id only.
                List<AchievementStatus> continuous = new List<AchievementStatus>();
                foreach (var achv in progressing.Values)
                {
                    continuous.Add(new AchievementStatus { AchievementID = achv.id });
                }
                InitMissionList(continuous, repeatList);
                if (onLoaded != null)
                    onLoaded();
            });
        });
    }

    /// <summary>
    /// The daily or repeat missions' progress as the server tells it; a daily mission rewarded today is done.
    /// </summary>
    void SetMissionStatus(List<RepeatAchievementStatus> statusList)
    {
        // A null list changes nothing; ids missing from the table are skipped.
        if (statusList == null)
        {
            return;
        }
        foreach (var status in statusList)
        {
            AchievementData d = null;
            AchievementTable.Items.TryGetValue(status.AchievementID, out d);
            if (d == null)
            {
                continue;
            }
            Achievement achv = null;
            // The first status for an id creates its Achievement; later ones refresh the same
            // object.
            if (!missions.TryGetValue(d.AchievementID, out achv))
            {
                achv = Create(d);
                missions.Add(d.AchievementID, achv);
            }
            achv.Refresh(status.CurrentCount, false);
            // Only a daily with a reward count above zero is marked rewarded; any other status
            // clears the mark, so a repeat mission is never held as rewarded here.
            if (d.missionType == MissionType.Daily && status.RewardedCount > 0)
            {
                missionRewarded.Add(d.AchievementID);
            }
            else
            {
                missionRewarded.Remove(d.AchievementID);
            }
        }
    }

    void AddComplete(int achievementId)
    {
        // Repeated ids are ignored, so each id is completed and notified once.
        if (completes.Contains(achievementId))
        {
            return;
        }

        completes.Add(achievementId);

        // Leaving work first keeps the id out of progressing and updates, so later triggers stop
        // re-checking it.
        RemoveWorking(achievementId);

        SetAlarmComplete(achievementId);

        Champion.Game.NotificationExtension.CompleteAchievement(achievementId);
    }

    void InitContinuous()
    {
        // Walks a copy because InitContinous can add to completes through AddComplete while the
        // loop runs.
        foreach (var completeId in completes.ToList())
        {
            InitContinous(completeId);
        }
    }

    void InitContinous(int achievementId)
    {
        // An id still working while something it unlocks is rewarded is a conflict; otherwise it
        // is completed.
        if (IsWorking(achievementId))
        {
            conflicts.Add(achievementId);
        }
        else
        {
            AddComplete(achievementId);
        }
        AchievementData d = null;
        AchievementTable.Items.TryGetValue(achievementId, out d);

        // Climbs the unlock chain: a prerequisite that is a table id is handled the same way, so
        // if C's UnlockID is B and B's is A, a rewarded C also completes B and A.
        if (AchievementTable.Items.ContainsKey(d.UnlockID))
        {
            InitContinous(d.UnlockID);
        }
    }

    /// 아케이드 미션 보상을 위해 AchievementData 수집.
    void InitArcadeRewardData() {
        // Runs once, guarded by ArcadeRewardData.IsInit.
        if (ArcadeRewardData.IsInit)
            return;

        foreach (var item in AchievementTable.Items.Values) {
            switch (item.AchievementType) {
                case AchievementType.ARCADE_MATCH_S_WIN:
                case AchievementType.ARCADE_MATCH_A_WIN:
                case AchievementType.ARCADE_MATCH_B_WIN:
                case AchievementType.ARCADE_MATCH_WIN:
                    // Arcade win types with no reward package are skipped; the rest are registered
                    // under the NPC id in SubCondition, when it parses.
                    if (item.reward_package_id == 0)
                        continue;
                    int id;
                    if (int.TryParse(item.SubCondition, out id)) {
                        ArcadeRewardData.Init(id, item);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    void ResolveConflicts()
    {
        // Each conflict is force-completed, skipping the CanComplete check, and dropped from
        // conflicts once the server reports success.
        foreach (var id in conflicts)
        {
            RequestForceComplete(id, (result, complete, rewards) =>
            {
                if (result.isSuccess)
                {
                    conflicts.Remove(id);
                }
            });
        }
    }

    void AddWorking(int achievementId)
    {
        AchievementData d = null;
        AchievementTable.Items.TryGetValue(achievementId, out d);

        if (d == null)
        {
            return;
        }

        // Daily and repeat missions never enter progressing; they are kept in missions from server
        // status.
        if (d.missionType == MissionType.Daily ||
            d.missionType == MissionType.Repeat)
        {
            return;
        }

        // An id already working is left as is, so repeated calls don't duplicate it in updates.
        if (progressing.ContainsKey(achievementId))
        {
            return;
        }

        var achv = Create(d);
        progressing.Add(achv.id, achv);

        if (d.Alarm)
            SetAlarmWorking(achv);

        // Filed under its update type, creating the list on first use, so UpdateProgress can
        // re-check it.
        var updateType = GetUpdateType(achv.type);

        List<Achievement> updateEvent = null;
        if (!updates.TryGetValue(updateType, out updateEvent))
        {
            updateEvent = new List<Achievement>();
            updates.Add(updateType, updateEvent);
        }
        updateEvent.Add(achv);
    }

    void SetAlarmComplete(int achievementId)
    {
        // Only alarm achievements are tracked; moves the id from working to complete.
        var d = AchievementTable.Instance.Get(achievementId);
        if (d == null || !d.Alarm)
            return;
        if (!alarmComplete.Contains(achievementId))
            alarmComplete.Add(achievementId);
        if (alarmWorking.ContainsKey(achievementId))
            alarmWorking.Remove(achievementId);
    }
    void SetAlarmWorking(Achievement achievement)
    {
        // The reverse move: an alarm achievement being worked on leaves alarmComplete.
        if (achievement == null)
            return;
        if (alarmComplete.Contains(achievement.id))
            alarmComplete.Remove(achievement.id);
        if (!alarmWorking.ContainsKey(achievement.id))
            alarmWorking.Add(achievement.id, achievement);
    }
    /// 현재 진행중인 알람 업적 얻기
    public Achievement GetAlarmWorking() {
        // Returns the lowest-id alarm achievement that can't complete yet, or null when none is
        // left.
        if (alarmWorking == null || alarmWorking.Count == 0)
            return null;
        foreach (var achievement in alarmWorking.Values) {
            if (!achievement.canComplete)
                return achievement;
        }
        return null;
    }

    void RemoveWorking(int achivementId)
    {
        // An id that isn't working is ignored.
        var achivement = GetAchievement(achivementId);
        if (achivement == null)
        {
            return;
        }
        progressing.Remove(achivementId);
        var updateType = GetUpdateType(achivement.type);

        List<Achievement> updateEvent = null;
        updates.TryGetValue(updateType, out updateEvent);

        // 갱신 리스트에서 제거.
        updateEvent.Remove(achivement);
    }

    /// <summary>
    /// Claimable when the achievement is known, has reached its target, and isn't a daily already
    /// rewarded today.
    /// </summary>
    public bool CanComplete(int id)
    {
        var achv = GetAchievement(id);
        var result = achv != null && achv.canComplete && !missionRewarded.Contains(id);
        return result;
    }

    public bool IsRewarded(int id)
    {
        // Rewarded either for good, in completes, or as today's daily mission.
        return completes.Contains(id) || missionRewarded.Contains(id);
    }

    public bool IsUnlocked(int achievementId)
    {
        // An id missing from the table counts as unlocked, so an UnlockID that names no
        // achievement means no prerequisite.
        if (!AchievementTable.Items.ContainsKey(achievementId))
        {
            return true;
        }
        return IsRewarded(achievementId);
    }

    public bool IsWorking(int achievementId)
    {
        // Working means known but not yet able to complete; an unknown id is not working.
        var achv = GetAchievement(achievementId);
        return achv != null && !achv.canComplete;
    }

    /// 아케이드 자동 보상 받을 업적 얻기
    public Achievement GetAutoReceiveAchievement(int achievementId) {
        Achievement achievement = null;
        // Stays null when no auto-completed arcade achievement holds that id.
        arcadeAutoReceive.TryGetValue(achievementId, out achievement);
        return achievement;
    }
    public Achievement GetAchievement(int id)
    {
        Achievement achv = null;
        // Working achievements first, then missions; null when neither has it.
        if (!progressing.TryGetValue(id, out achv))
        {
            missions.TryGetValue(id, out achv);
        }
        return achv;
    }

    #region Request Achievement Completes

    public void RequestForceComplete(int achievementId, AchievementService.OnAchievementComplete onComplete)
    {
        // force skips the CanComplete check.
        RequestComplete(achievementId, onComplete, true);
    }

    public void RequestComplete(int achievementId, AchievementService.OnAchievementComplete onComplete)
    {
        RequestComplete(achievementId, onComplete, false);
    }    

    void RequestComplete(int achievementId, AchievementService.OnAchievementComplete onComplete, bool force)
    {
        // Without force, an id that can't complete returns silently and onComplete is never
        // called.
        if (!force && !CanComplete(achievementId))
        {
            return;
        }

        AchievementService.CompleteAchievement(achievementId, (result, status, rewardList) =>
        {
            // The manager's own bookkeeping runs before the caller's callback, so onComplete sees
            // the updated state.
            OnCompleteAchievement(result, status, rewardList);

            if (onComplete != null)
            {
                onComplete(result, status, rewardList);
            }
        });
    }

    void OnCompleteAchievement(MaldivesResult result, AchievementStatus complete, List<GameItemReward> rewardList)
    {
        if (result.isSuccess)
        {
            // On success the id moves to completes, stops being rewardable, unlocked costumes are
            // announced, and Completed is raised.
            if (complete != null)
            {
                AddComplete(complete.AchievementID);
                RemoveRewardable(complete.AchievementID);

                Notify(complete.AchievementID);
                if (Completed != null)
                    Completed(complete.AchievementID);
            }

            // Then the item AchievementTable.GetUnlockedItem gives for this id, if any, starts
            // being worked on.
            AchievementData d = complete != null ? AchievementTable.Instance.GetUnlockedItem(complete.AchievementID) : null;
            if (d != null)
            {
                AddWorking(d.AchievementID);
            }
        }
        else
        {
            // A failure with error code 65002 ends quietly; any other failure shows the server
            // request popup.
            if (result.errorCode == 65002)
                return;
            UIPopupShortcut.CreateServerRequestFailed(result, null);
        }
    }
    #endregion

    #region Masterdatas

    public static string GetTitleText(int achievementId)
    {
        // Gives null for an unknown id, through the data overload.
        AchievementData d = null;
        AchievementTable.Items.TryGetValue(achievementId, out d);

        return GetTitleText(d);
    }

    public static string GetTitleText(AchievementData data)
    {
        if (data != null)
        {
            // Looks up the title string by its id in the string table.
            return StringTable.Instance.GetItem(data.TitleStringID);
        }

        return null;
    }

    public static string GetDescText(int achievementId)
    {
        // Gives null for an unknown id.
        AchievementData d = null;
        AchievementTable.Items.TryGetValue(achievementId, out d);

        if (d != null)
        {
            return Achievement.GetDescText(d);
        }
        return null;
    }
    #endregion

    void Notify(int achievementId)
    {
        NotifyCostumeUnlock(achievementId);
    }

    void NotifyCostumeUnlock(int achievementId)
    {
        // Announces the costumes this achievement unlocks that aren't already equipped; when the
        // table lists none, nothing is sent.
        var costumes = CostumeItemTable.Instance.GetUnlockItems(achievementId);
        if (costumes == null || costumes.Count == 0)
            return;
        var availableCostumes = new List<CostumeItemData>();
        for (int i = 0; i < costumes.Count; i++) {
            CostumeItemData costume = costumes[i];
            bool isEquiped = GameItemManager.instance.IsEquipCostume(costume.itemID);
            if (isEquiped)
                continue;
            availableCostumes.Add(costume);
        }
        Champion.Game.NotificationExtension.NotifyNewCostume(availableCostumes);
    }

    /// <summary>
    /// The collection named by AchievementValue; a non-numeric value or unknown id gives null
    /// rather than throwing.
    /// </summary>
    public static AchievementCollectData GetCollectionData(int achievementId)
    {
        AchievementData d = null;
        AchievementTable.Items.TryGetValue(achievementId, out d);

        if (d != null)
        {
            int refValue = 0;
            if (int.TryParse(d.AchievementValue, out refValue))
            {
                return AchievementTable.Instance.GetItemCollection(refValue);
            }
        }

        return null;
    }

    public override void OnReset()
    {
    }

    public List<AchievementData> GetLevelUpAchievement(int level)
    {
        List<AchievementData> value = null;
        // Stays null when no level-up achievement targets that level.
        levelupAchievements.TryGetValue(level, out value);
        return value;
    }

    /// 이전 레벨 다음부터 현재 레벨까지 레벨업 보상을 요청한다
    public void OnComplateLevelUpReward(int prevLevel, int currentLevel)
    {
        // Covers levels after prevLevel up to currentLevel inclusive: from 4 to 7 it checks 5, 6
        // and 7. Only achievements that can complete are sent, and results go through
        // OnCompleteAchievement with no caller callback.
        for (int i = prevLevel + 1; i < currentLevel + 1; ++i) {
            var uncompleted = GetLevelUpAchievement(i);
            if (uncompleted == null)
                continue;
            for (int j = 0; j < uncompleted.Count; j++) {
                AchievementData achv = uncompleted[j];
                if (CanComplete(achv.AchievementID)) {
                    AchievementService.CompleteAchievement(achv.AchievementID, OnCompleteAchievement);
                }
            }
        }
    }

    public void OnLoadAchievementFailed(MaldivesResult result)
    {
        // Shows the server request popup for a failed load.
        UIPopupShortcut.CreateServerRequestFailed(result, null);
    }

    #region UpdateProgress Trigger
    public static void OnAlways()
    {
        // Re-checks achievements under Always.
        AchievementManager.instance.UpdateProgress(eUpdateType.Always);
    }
    public static void OnMatchEnd(MatchType type)
    {
        if (AchievementManager.instance == null) return;
        // Re-checks the match's own update type, then AllMatch for any match; a type with no case
        // only re-checks AllMatch.
        switch(type)
        {
            case MatchType.ARCADE:
                {
                    AchievementManager.instance.UpdateProgress(eUpdateType.ArcadeMatch);
                    break;
                }
            case MatchType.CHALLENGER:
                {
                    AchievementManager.instance.UpdateProgress(eUpdateType.ChallengerMatch);
                    break;
                }
            case MatchType.REVENGE:
                {
                    AchievementManager.instance.UpdateProgress(eUpdateType.RevengeMatch);
                    break;
                }
            case MatchType.RANKER:
                {
                    AchievementManager.instance.UpdateProgress(eUpdateType.RankerMatch);
                    break;
                }
            case MatchType.CLAN_MATCH:
                {
                    AchievementManager.instance.UpdateProgress(eUpdateType.Clan);
                    break;
                }
        }
        AchievementManager.instance.UpdateProgress(eUpdateType.AllMatch);
    }

    public static void OnArcadeMatchWin()
    {
        if (AchievementManager.instance == null) return;
        // Only a player win re-checks the arcade win achievements.
        if (GameManager.instance.isPlayerWin == false) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.ArcadeMatchWin);
    }

    public static void OnArcadeAutoReceiveClear() {
        if (AchievementManager.instance == null)
            return;
        // Drops the auto-completed arcade achievements kept since the last clear.
        AchievementManager.instance.arcadeAutoReceive.Clear();
    }

    public static void OnRefreshItem()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.Item);
    }

    public static void OnTraining()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.Training);
    }

    public static void OnInviteFriend()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.Invite);
    }

    public static void OnLoseGuide()
    {
        // Only a loss re-checks the lose guide; GameManager is consulted before the manager's null
        // check.
        if (GameManager.instance.isPlayerWin == true) return;
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.LoseGuide);
    }

    public static void OnEmployCoach()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.EmployCoach);
    }

    public static void OnLootedGold()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.LootedGold);
    }

    public static void OnEtcUpdate()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.Etc);
    }

    public static void OnRefreshClan()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.Clan);
    }

    public static void OnRefreshSkill()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.Skill);
    }

    public static void OnRefreshSkillTraining()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.SkillTraining);
    }

    public static void OnRefreshVip()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.Vip);
    }

    public static void OnRewardBox()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.RewardBox);
    }

    public static void OnAlarm()
    {
        if (AchievementManager.instance == null) return;
        AchievementManager.instance.UpdateProgress(eUpdateType.Alarm);
    }

    public static void OnUniqueAchievement(int achvId)
    {
        if (AchievementManager.instance == null) return;
        // Flags the id before the re-check so UpdateUniqueAchievement reads 1 for it.
        AchievementManager.instance.completedUniqueAchievements[achvId] = true;
        AchievementManager.instance.UpdateProgress(eUpdateType.Unique);
    }
    #endregion

    private void UpdateProgress(eUpdateType type, bool isInit = false)
    {
        List<Achievement> updateEvent = null;
        // A type with no working achievements returns at once.
        if (updates == null ||
            !updates.TryGetValue(type, out updateEvent))
        {
            return;
        }

        // 체크해서 key값들을 따로 빼낸다.
        List<Achievement> autoComplete = new List<Achievement>();
        for (int i = 0; i < updateEvent.Count; i++)
        {
            Achievement achv = updateEvent[i];
            // Each achievement updates itself, with isInit passed along.
            achv.Update(isInit);

            if (!achv.canComplete)
            {
                continue;
            }

            // Fired each time a completable achievement is re-checked.
            if (BecameCompletable != null)
            {
                BecameCompletable(achv.id);
            }

            SetAlarmComplete(achv.id);

            // Auto achievements completed by an arcade win are also kept for
            // GetAutoReceiveAchievement.
            if (type == eUpdateType.ArcadeMatchWin &&
                achv.SuccessType == AchievementSuccessType.Auto)
                arcadeAutoReceive.Add(achv.id, achv);

            // Auto achievements are completed through the server; others wait for the player as
            // rewardables.
            if (achv.SuccessType == AchievementSuccessType.Auto)
            {
                autoComplete.Add(achv);
            }
            else
            {
                AddRewardable(achv);
            }
        }

        // Requests go out after the loop because a completion runs AddComplete and RemoveWorking,
        // which remove the achievement from this same list.
        for(int i = 0; i < autoComplete.Count; i++)
        {
            AchievementService.CompleteAchievement(autoComplete[i].id, OnCompleteAchievement);
        }
    }

    void AddRewardable(Achievement achv)
    {
        // Hidden missions never become rewardable or set a notification.
        if (achv.data.missionType == MissionType.Hidden)
        {
            return;
        }
        // Already rewardable ids return early, so the notification flag is set once.
        if (rewardables.Contains(achv.id))
        {
            return;
        }
        rewardables.Add(achv.id);
        if (!Champion.Game.NotificationExtension.HasAchievement(achv.id))
        {
            Champion.Game.NotificationExtension.SetAchievement(achv.id, true);
        }
    }

    void RemoveRewardable(int id)
    {
        // Clears the notification flag only for ids that were rewardable.
        if (!rewardables.Contains(id))
        {
            return;
        }
        rewardables.Remove(id);
        Champion.Game.NotificationExtension.SetAchievement(id, false);
    }

    public void OnCompleteUnusally(AchievementStatus complete)
    {
        // A status that isn't rewarded changes nothing.
        if (complete.isRewarded)
        {
            AddComplete(complete.AchievementID);
        }
    }

    #region Achievement Daily MissionData Interface
    /// <summary>
    /// Init MissionList
    /// </summary>
    /// <param name="continuousMissionList"></param>
    /// <param name="repeatMissionList"></param>
    protected void InitMissionList(List<AchievementStatus> continuousMissionList, List<RepeatAchievementStatus> repeatMissionList)
    {
        // Clears and rebuilds the three lists in order: continuous, repeat, daily.
        if(_curMissionList != null && _curMissionList.Count > 0)
            _curMissionList.Clear();

        InitContinuousMission(continuousMissionList);
        InitRepeatMission(repeatMissionList);
        InitDailyMission();
    }

    /// <summary>
    /// Init ContinuousMission
    /// </summary>
    /// <param name="continuousMissionList"></param>
    private void InitContinuousMission(List<AchievementStatus> continuousMissionList)
    {
        // Keeps only ids GetAchievement knows whose mission type is Continue, so working
        // achievements of any other type are left out.
        if(CurMissionList.ContainsKey(MissionType.Continue) == false)
            _curMissionList.Add(MissionType.Continue, new List<int>());

        for (int i = 0; i < continuousMissionList.Count; i++)
        {
            if(continuousMissionList[i] == null)
                continue;

            if (CheckCurrectMission(continuousMissionList[i].AchievementID, MissionType.Continue))
            {
                CurMissionList[MissionType.Continue].Add(continuousMissionList[i].AchievementID);
            }
        }        
    }

    /// <summary>
    /// Init RepeatMission
    /// </summary>
    /// <param name="repeatMissionList"></param>
    private void InitRepeatMission(List<RepeatAchievementStatus> repeatMissionList)
    {
        if(CurMissionList.ContainsKey(MissionType.Repeat) == false)
            _curMissionList.Add(MissionType.Repeat, new List<int>());

        // Null entries and ids with no repeat mission in missions are skipped.
        for (int i = 0; i < repeatMissionList.Count; i++)
        {
            if (repeatMissionList[i] == null)
                continue;

            if (CheckCurrectMission(repeatMissionList[i].AchievementID, MissionType.Repeat))
            {
                CurMissionList[MissionType.Repeat].Add(repeatMissionList[i].AchievementID);
            }
        }        
    }

    /// <summary>
    /// Init DailyMission
    /// </summary>
    private void InitDailyMission()
    {
        if (CurMissionList.ContainsKey(MissionType.Daily) == false)
            _curMissionList.Add(MissionType.Daily, new List<int>());

        // Today's set comes from the table; a mission is listed only if the server reported it,
        // since CheckCurrectMission needs it in missions.
        DailyMissionData data = DailyMissionTable.Instance.GetTodayMission();
        var curMissions = data.MakeMissionList(new DailyMissionStatus());
        for (int i = 0; i < curMissions.Count; i++)
        {
            if (curMissions[i] == null)
                continue;

            if (CheckCurrectMission(curMissions[i].AchievementID, MissionType.Daily))
            {
                CurMissionList[MissionType.Daily].Add(curMissions[i].AchievementID);
            }
        }
    }

    private bool CheckCurrectMission(int achvID, MissionType type)
    {
        // True when the id is known and its data's mission type matches type.
        var achv = AchievementManager.instance.GetAchievement(achvID);
        if (achv == null || achv.data == null || achv.data.missionType != type)
            return false;
        return true;
    }

    /// <summary>
    /// Find Missions ( same type datas )
    /// </summary>
    /// <param name="missionGroup">mission group(List<int> = AchievementIDList)</param>
    /// <param name="type">mission type</param>
    /// <returns>Mission list</returns>
    public List<int> FindMissions(List<int> missionGroup, int type)
    {
        List<int> list = null;

        // type -1 gives null; type 0 keeps missions in any nonzero sub group; any other type keeps
        // that sub group only. With sub groups 0, 1 and 2 on three ids, type 0 keeps two and type
        // 2 keeps one. Unknown ids are dropped either way.
        if (type == -1) // 알수 없는 타입
        {
            return null;
        }
        else if (type == 0) // 시작 타입
        {
            list = missionGroup.FindAll(delegate(int id)
            {
                Achievement a = AchievementManager.instance.GetAchievement(id);
                if (a == null)
                    return false;

                return a.missionSubGroupType != 0;
            });
        }
        else // 그 외
        {
            list = missionGroup.FindAll(delegate(int id)
            {
                Achievement a = AchievementManager.instance.GetAchievement(id);
                if (a == null)
                    return false;

                return a.missionSubGroupType == type;
            });
        }

        return list;
    }

    /// <summary>
    /// Claims each mission's reward by its kind: a daily or repeat mission by its own request, else the
    /// achievement's; result hears each as an achievement completed.
    /// </summary>
    public static void RequestMissionRewarded(int[] ids, AchievementService.OnAchievementComplete result)
    {
        foreach (int id in ids)
        {
            // Dispatches on the table's mission type: daily and repeat missions go to their own
            // service, the rest to RequestComplete. An id not in the table is treated as UNLIMITED
            // and goes to RequestComplete, which returns without a callback because no such
            // achievement is tracked.
            int missionId = id;
            AchievementData d = null;
            AchievementTable.Items.TryGetValue(missionId, out d);
            MissionType type = (d != null) ? d.missionType : MissionType.UNLIMITED;
            if (type == MissionType.Daily)
            {
                // Casting the lambda picks the daily overload. The daily result carries no
                // rewards, so result gets null for them; on success it receives a rewarded status
                // built for the id, on failure a null status.
                RequestMissionRewarded(new int[] { missionId }, (DailyMissionService.OnCompletedDailyMission)((r, status) =>
                {
                    if (result != null)
                        result(r, r.isSuccess ? new AchievementStatus { AchievementID = missionId, isRewarded = true } : null, null);
                }));
            }
            else if (type == MissionType.Repeat)
            {
                // Casting picks the repeat overload; its rewards are passed on.
                RequestMissionRewarded(new int[] { missionId }, (AchievementService.OnRepeatAchievementComplete)((r, status, rewards) =>
                {
                    if (result != null)
                        result(r, r.isSuccess ? new AchievementStatus { AchievementID = missionId, isRewarded = true } : null, rewards);
                }));
            }
            else
            {
                AchievementManager.instance.RequestComplete(missionId, result);
            }
        }
    }

    public static void RequestMissionRewarded(int[] ids, AchievementService.OnRepeatAchievementComplete result)
    {
        foreach (int id in ids)
        {
            // On success the returned status updates missions before result runs.
            AchievementService.CompleteRepeatAchievement(id, (r, status, rewards) =>
            {
                if (r.isSuccess && status != null)
                    AchievementManager.instance.SetMissionStatus(new List<RepeatAchievementStatus> { status });
                if (result != null)
                    result(r, status, rewards);
            });
        }
    }

    public static void RequestMissionRewarded(int[] ids, DailyMissionService.OnCompletedDailyMission result)
    {
        foreach (int id in ids)
        {
            // On success the whole returned status list updates missions before result runs.
            DailyMissionService.RequestCompletedDailyMission(id, (r, status) =>
            {
                if (r.isSuccess && status != null)
                    AchievementManager.instance.SetMissionStatus(status.statusList);
                if (result != null)
                    result(r, status);
            });
        }
    }
    #endregion

    public bool IsExistCompleteMission()
    {
        if (_curMissionList == null)
            return false;

        var missionList = _curMissionList.Values;
        foreach (var list in missionList)
        {
            // True as soon as any listed mission of any type can complete; unknown ids don't
            // count.
            List<int> completeMissions = list.FindAll(ID => {
                Achievement achv = AchievementManager.instance.GetAchievement(ID);
                if (achv == null)
                    return false;
                else
                    return achv.canComplete;
            });

            if (completeMissions.Count > 0)
                return true;
        }
        
        return false;
    }

    #region sort
    public static List<int> SortMissionList(List<int> missions)
    {
        // Groups ids by sort standard, then emits groups in enum order, each sorted by
        // completePercent descending with ties and unknown ids ordered by id. GetSortStardand only
        // yields Ing, None and Rewarded, so in-progress missions come first and rewarded ones
        // last. Ids 7 at 40%, 3 at 80% and 5 at 40% in Ing come out 3, 5, 7.
        Dictionary<eSortStardand, List<int>> dic = new Dictionary<eSortStardand, List<int>>();

        for (int i = 0; i < missions.Count; i++)
        {
            // 해당 업적에 대한 정렬 기준을 가져온다.
            eSortStardand type = AchievementManager.GetSortStardand(missions[i]);

            //딕셔너리 리스트에 넣는다.
            if (dic.ContainsKey(type))
            {
                dic[type].Add(missions[i]);
            }
            else
            {
                List<int> list = new List<int>();
                list.Add(missions[i]);
                dic.Add(type, list);
            }
        }

        List<int> result = new List<int>();

        // End is the count of standards and bounds this loop.
        for (int i = 0; i < (int)eSortStardand.End; i++)
        {
            eSortStardand key = (eSortStardand)i;
            if (!dic.ContainsKey(key))
            {
                continue;
            }

            dic[key].Sort(delegate(int lhsID, int rhsID)
            {
                Achievement lhs = AchievementManager.instance.GetAchievement(lhsID);
                Achievement rhs = AchievementManager.instance.GetAchievement(rhsID);

                if (lhs == null || rhs == null || lhs.completePercent == rhs.completePercent)
                {
                    return lhsID.CompareTo(rhsID);
                }

                return rhs.completePercent.CompareTo(lhs.completePercent);
            });

            result.AddRange(dic[key]);
        }

        return result;
    }

    /// <summary>
    /// Order of groups in SortMissionList; End is a count, not a group.
    /// </summary>
    private enum eSortStardand
    {
        AlwaysFirst,
        Complete,
        Ing,
        None,
        Rewarded,
        End,
    }

    private static eSortStardand GetSortStardand(int achievementID)
    {
        // Rewarded wins over progress; otherwise a nonzero count is in progress, and zero or an
        // unknown id is None.
        if (AchievementManager.instance.IsRewarded(achievementID))
        {
            return eSortStardand.Rewarded;
        }
        else
        {
            Achievement a = AchievementManager.instance.GetAchievement(achievementID);

            if (a != null)
            {
                return (a.currentCount > 0) ? eSortStardand.Ing : eSortStardand.None;
            }
            else
            {
                return eSortStardand.None;
            }
        }
    }
    #endregion
}

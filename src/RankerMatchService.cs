/*
 * Drives the ranker match: picking an opponent, starting the game, and reporting the result.
 * PickUser stores the returned profile in ReplayService.matchTargetProfile, refreshes the player's
 * profile, and hands the caller MakeNpcData's conversion plus the opponent's skill and clan data.
 * RequestGameStart sends the opponent index held in GameManager.searchedData and applies the
 * enemy's break-time counts and play logs to Npc.instance. RequestGameResult posts analytics and,
 * on success, unpacks match, division and score data, then refreshes the profile and play logs.
 */
using UnityEngine;

using System.Collections.Generic;
using MaldivesUnity;
using Marlboro.UserData;
using Marlboro.Rewards;

using MaldivesUnity.Core.MaldivesWWW;

using MaldivesUnity.LitJson;
using Marlboro.Clan;
using Evdebex.Skill;
using Marlboro.MatchBot;
using Marlboro.MatchRound;
using Marlboro.DivisionLeague;

public class RankerMatchService
{
    public delegate void OnSearchResult(MaldivesResult result, PcCharacterData enemy, List<SkillItem> skills, List<SkillSlotItem> skillSlots, List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_skill_slot);
    public static void PickUser(long memberIdx, OnSearchResult result)
    {
        JsonData packetBody = new JsonData();
        packetBody["NPC_MEMBER_IDX"] = memberIdx;

        MaldivesUnityController.Instance.SendPacket("RankerMatch/requestPickPlayer", packetBody, (pick_result, req, ack) =>
        {
            // On success every list comes from the same profile; on failure all five data
            // arguments are null.
            if (pick_result.isSuccess)
            {
                MatchUserProfile profile = JsonMapper.ToObject<MatchUserProfile>(ack["PICKED_NPC_DATA"].ToJson());
                // The profile is stored before the callback fires, so code reacting to the
                // callback can already read it.
                ReplayService.matchTargetProfile = profile;

                PCDataManager.instance.RefreshProfile(ack, true);

                PcCharacterData pcData = MakeNpcData(profile);

                if (result != null)
                {
                    result(pick_result, pcData, profile.Skills, profile.SkillSlots, profile.ClanSkillList, profile.ClanSkillSlot);
                }
            }
            else
            {
                if (result != null)
                {
                    result(pick_result, null, null, null, null, null);
                }
            }
        });
    }

    public delegate void OnStartGameResult(MaldivesResult result);
    public static void RequestGameStart(OnStartGameResult result)
    {
        JsonData packetBody = new JsonData();
        // The opponent is taken from GameManager.searchedData, not from an argument.
        packetBody["NPC_MEMBER_IDX"] = GameManager.instance.searchedData.memberIdx;

        MaldivesUnityController.Instance.SendPacket("RankerMatch/requestRankerMatchGameStart", packetBody, (start_result, req, ack) =>
        {
            if (start_result.isSuccess)
            {
                // Both enemy fields are optional and each is applied to Npc.instance only if
                // present. The profile refresh after them runs on every success.
                if(ack.ContainsKey("ENEMY_USER_DATA"))
                {
                    ProfileData enemyUserData = JsonMapper.ToObject<ProfileData>(ack["ENEMY_USER_DATA"].ToJson());

                    if(enemyUserData != null)
                    {
                        Npc.instance.ApplyBreakTimeAction(enemyUserData.BreakTimeHpRecoveryCount, enemyUserData.BreakTimeRageCount);
                    }
                }

                if (ack.ContainsKey("ENEMY_LOG_DATA"))
                {
                    List<PlayLog> logList = ack["ENEMY_LOG_DATA"].ParseArray<PlayLog>();
                    Npc.instance.SetPlayLog(logList);
                }
                
                PCDataManager.instance.RefreshProfile(ack, true);
            }

            if(result != null)
            {
                result(start_result);
            }
        });
    }

    public delegate void OnMatchResult(MaldivesResult result, MatchResult matchResult, DivisionRanking divisionRanking, DivisionRankingItem divisionRankingItem, long changedLeaderScore, bool changeWeek);
    public static void RequestGameResult(OnMatchResult resultMatch)
    {
        JsonData packetBody = new JsonData();

        Character playerData = GameManager.player;
        Character enemyData = GameManager.enemy;
        // aiUID is narrowed to short here. HP values are truncated to int and the round time is
        // rounded up to a whole number.
        RankerMatchAnalytics rankerMatchAnalytics = new RankerMatchAnalytics
        {
            PlayerLevel = PCDataManager.instance.level,
            EnemyLevel = Npc.instance.selected.level,
            PlayerCurrentHP = (int)playerData.curHP,
            EnemyCurrentHP = (int)enemyData.curHP,
            PlayerMaxHP = (int)playerData.maxHP,
            EnemyMaxHP = (int)enemyData.maxHP,
            Winner = GameManager.instance.isPlayerWin ? eWinnerType.PlayerWin : eWinnerType.EnemyWin,
            PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
            CurrentRoundCount = GameManager.instance.currentRoundCount,
            PlayerAnalytics = GameManager.player.gameResultAttribute,
            EnemyAnalytics = GameManager.enemy.gameResultAttribute,
            EnemyMemberIdx = GameManager.instance.searchedData.memberIdx,
            EnemyAiID = (short)GameManager.instance.searchedData.aiUID,
            ReplayVideoTape = ReplayManager.instance.currentRecord,
            isAutoPlaying = GameManager.autoMode,
            isPerfectKo = GameManager.instance.isPerfect,
            isCleanKo = GameManager.instance.isCleanKO
        };

        packetBody["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(rankerMatchAnalytics));

        MaldivesUnityController.Instance.SendPacket("RankerMatch/requestRankerMatchGameResult", packetBody, (reqResult, req, ack) =>
        {
            MatchResult matchResult = null;
            DivisionRanking divisionRanking = null;
            DivisionRankingItem divisionRankingItem = null;
            bool changeWeek = false;
            long changedLeaderScore = 0;

            if (reqResult.isSuccess)
            {
                // On success all five fields are read directly without key checks: CHANGE_WEEKIDX
                // is cast to bool and CHANGED_DIVISION_SCORE to long.
                matchResult = JsonMapper.ToObject<MatchResult>(ack["MATCH_RESULT"].ToJson());
                changeWeek = (bool)ack["CHANGE_WEEKIDX"];
                changedLeaderScore = (long)ack["CHANGED_DIVISION_SCORE"];
                divisionRanking = DivisionLeagueService.ParseRankList(ack["CURRENT_DIVISION_RANKING"], false);
                divisionRankingItem = JsonMapper.ToObject<DivisionRankingItem>(ack["DIVISION_LEAGUE_SCORE"].ToJson());

                // Unlike PickUser and RequestGameStart, this refresh is given the USER_DATA
                // sub-node rather than the whole ack.
                PCDataManager.instance.RefreshProfile(ack["USER_DATA"], true);
                PlayLogManager.instance.RefreshPlayLog(ack);
            }

            // On failure the callback gets null objects, 0 for the score change and false for the
            // week change.
            if(resultMatch != null)
            {
                resultMatch(reqResult, matchResult, divisionRanking, divisionRankingItem, changedLeaderScore, changeWeek);
            }
        });
    }
    /// <summary>
    /// Builds a PcCharacterData from a match profile. Identity fields are copied into a
    /// ProfileData, while costumes, stats, lootable gold, leader score and gear are set on the
    /// character. Choosing the main glove and sub gear is delegated to MatchService.
    /// </summary>
    public static PcCharacterData MakeNpcData(MatchUserProfile profile)
    {
        ProfileData profileData = new ProfileData
        {
            Level = profile.UserLevel,
            ProfileImageUrl = profile.ProfileImgUrl,
            UserName = profile.UserName,
            IntroMessage = profile.IntroMsg,
            Country = profile.Country,
            MemberIdx = profile.MemberIdx
        };

        PcCharacterData pcData = new PcCharacterData();
        pcData.costumeList = profile.Costumes;
        pcData.stats = profile.StatData;

        pcData.lootableGold = profile.LootableGolds;
        pcData.acquirableLeaderScore = profile.AcquirableLeaderScore;
        pcData.equipGearItem = MatchService.GetMainGlove(profile);
        pcData.subGearItems = MatchService.GetSubGearItems(profile);
        // The profile data is attached last, once every other field is assigned.
        pcData.SetProfileData(profileData);

        return pcData;
    }
}

/*
 * Runs the revenge-match flow against the server: fetching match logs, picking the opponent,
 * starting the game and reporting the result. Each static method posts one packet and forwards a
 * typed result to its callback. RequestRevengePlayer stores the opponent profile in
 * ReplayService.matchTargetProfile. RequestGameResult reads live GameManager, Npc and
 * ReplayManager state, so it has to run while the finished match is still loaded. On success,
 * start and result responses refresh the player profile, and the result response also updates
 * rankings and applies rewards.
 */
using System.Collections.Generic;

using UnityEngine;

using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;

using Marlboro;
using Evdebex.Skill;
using Marlboro.UserData;
using Marlboro.MatchBot;
using Marlboro.MatchRound;
using Marlboro.Clan;
using Marlboro.Rewards;
using Marlboro.CostumeSet;


public class RevengeService
{
    #region 이벤트 핸들러 선언
    /// <summary>
    /// Callback shapes for the requests below; on failure the data arguments stay null, false or 0.
    /// </summary>
    public delegate void OnMatchLogResult(MaldivesResult result, IList<MatchLogItem> logList);
    public delegate void OnTargetMatchLogResult(MaldivesResult result, MatchLogItem logList);
    public delegate void OnMatchResult(MaldivesResult result, List<PlayLog> playLogList, MatchResult matchResult, long changedLeaderScore, bool changeWeek);
    public delegate void OnRequestUser(MaldivesResult result, PcCharacterData user, List<SkillItem> skill_list, List<SkillSlotItem> skill_slot_list, List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_slot_item);
    public delegate void OnRevengeCount(MaldivesResult result, int count);
    public delegate void OnStartGame(MaldivesResult result);
    #endregion

    public static void RequestMatchLog(OnMatchLogResult result)
    {
        // Combining an empty lambda into the delegate makes result non-null even when the caller
        // passes null, so it can be invoked without a check.
        OnMatchLogResult defaultHandler = (MaldivesResult res, IList<MatchLogItem> logList) => { };

        result += defaultHandler;

        MaldivesUnityController.Instance.SendPacket("RevengeMatch/requestMatchLog", new JsonData(), new MaldivesWWW.ResultListener((MaldivesResult download_result, JsonData req, JsonData ack) =>
        {
            var victimList = (IList<MatchLogItem>)null;

            if (download_result.isSuccess)
            {
                // The whole MATCH_LOG_DATA array is mapped to a List of MatchLogItem; on failure
                // the callback gets null.
                victimList = JsonMapper.ToObject<List<MatchLogItem>>(ack["MATCH_LOG_DATA"].ToJson());
            }

            result(download_result, victimList);
        }));
    }

    /// <summary>
    /// Fetches a single log entry by target member and match serial number through the shared
    /// MatchBase endpoint.
    /// </summary>
    public static void RequestTargetMatchLog(long memberIdx, long matchSN, OnTargetMatchLogResult result)
    {
        OnTargetMatchLogResult defaultHandler = (MaldivesResult res, MatchLogItem logList) => { };

        result += defaultHandler;

        JsonData sendObj = new JsonData();
        sendObj["TARGET_MEMBER_IDX"] = memberIdx;
        sendObj["MATCH_SN"] = matchSN;

        MaldivesUnityController.Instance.SendPacket("MatchBase/GetMatchLog", sendObj, new MaldivesWWW.ResultListener((MaldivesResult download_result, JsonData req, JsonData ack) =>
        {
            var victim = (MatchLogItem)null;

            if (download_result.isSuccess)
            {
                victim = JsonMapper.ToObject<MatchLogItem>(ack["MATCH_LOG_DATA"].ToJson());
            }

            result(download_result, victim);
        }));
    }

    /// <summary>
    /// Only MATCH_SN is sent; the server chooses and returns the opponent as PICKED_NPC_DATA.
    /// </summary>
    public static void RequestRevengePlayer(MatchLogItem match, OnRequestUser result)
    {
        OnRequestUser defaultHandler = (MaldivesResult res, PcCharacterData user, List<SkillItem> skills, List<SkillSlotItem> skillSlots, List<ClanSkillItem> clanSkills, ClanSkillSlotItem clanSlot) => { };

        result += defaultHandler;

        JsonData sendObj = new JsonData();
        sendObj["MATCH_SN"] = match.MATCH_SN;

        MaldivesUnityController.Instance.SendPacket("RevengeMatch/requestRevengePlayer", sendObj, new MaldivesWWW.ResultListener((MaldivesResult download_result, JsonData req, JsonData ack) =>
        {
            PcCharacterData character = null;
            List<SkillItem> skill_list = null;
            List<SkillSlotItem> skill_slot_list = null;
            List<ClanSkillItem> clan_skill_list = null;
            ClanSkillSlotItem clan_slot_item = null;

            if (download_result.isSuccess)
            {
                MatchUserProfile npcProfile = JsonMapper.ToObject<MatchUserProfile>(ack["PICKED_NPC_DATA"].ToJson());

                // The NPC profile becomes character data through MatchService, and the raw profile
                // is kept for the replay and match screens.
                character = MatchService.MakeNpcData(npcProfile);

                ReplayService.matchTargetProfile = npcProfile;
            }

            result(download_result, character, skill_list, skill_slot_list, clan_skill_list, clan_slot_item);
        }));
    }

    /// <summary>
    /// Builds character data from a combined user payload; USER_DATA, TRAINING_DATA, EQUIP_DATA and
    /// the two loot values are read unconditionally, while VIP, costume set and skills are
    /// optional.
    /// </summary>
    private static PcCharacterData MakeCharacter(JsonData data)
    {
        PcCharacterData character = new PcCharacterData();
        character.SetProfileData(JsonMapper.ToObject<ProfileData>(data["USER_DATA"].ToJson()));
        character.LoadReceivedTrainingData(data["TRAINING_DATA"]);
        character.LoadReceivedEquipData(data["EQUIP_DATA"]);

        character.lootableGold = (int)data["LOOTABLE_GOLDS"];
        character.acquirableLeaderScore = (long)data["LOOTABLE_LEADER_SCORE"];

        if (JsonExtension.ContainsKey(data, "VIP_INFO"))
        {
            character.vipInfo = JsonMapper.ToObject<Marlboro.Vip.VipInfo>(data["VIP_INFO"].ToJson());
        }

        if (JsonExtension.ContainsKey(data, "COSTUME_SET_EXT"))
        {
            character.costumeSetInfo = JsonMapper.ToObject<CostumeSetInfoExt>(data["COSTUME_SET_EXT"].ToJson());
        }

        // Skills are set only when both the skill list and the slot list are present, because
        // SetSkills takes both together.
        if (JsonExtension.ContainsKey(data, "SKILL_DATA") && JsonExtension.ContainsKey(data, "SKILL_SLOT_DATA"))
        {
            character.SetSkills(JsonMapper.ToObject<List<SkillItem>>(data["SKILL_DATA"].ToJson()), JsonMapper.ToObject<List<SkillSlotItem>>(data["SKILL_SLOT_DATA"].ToJson()));
        }

        return character;
    }

    public static void RequestGameStart(MatchLogItem match, OnStartGame result)
    {
        OnStartGame defaultHandler = (MaldivesResult res) => { };

        result += defaultHandler;

        JsonData sendObj = new JsonData();
        // The server identifies the match to start by its serial number alone.
        sendObj["MATCH_SN"] = match.MATCH_SN;

        MaldivesUnityController.Instance.SendPacket("RevengeMatch/requestGameStart", sendObj, new MaldivesWWW.ResultListener((MaldivesResult start_result, JsonData req, JsonData ack) =>
        {
            if (start_result.isSuccess)
            {
                // Play data is applied before the profile refresh, and both happen only on
                // success.
                MatchService.ApplyPlayData(ack);
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
            }

            if (result != null)
                result(start_result);
        }));
    }

    public static void RequestGameResult(MatchLogItem match, OnMatchResult result)
    {
        JsonData sendObj = new JsonData();
        var player = GameManager.player;
        var enemy = GameManager.enemy;
        // The analytics snapshot reads current game state: Winner is PLAYER only when isPlayerWin
        // equals true, otherwise ENEMY, and round time is rounded up, so 42.1 seconds is sent as
        // 43.
        RevengeMatchAnalytics matchAnalytics = new RevengeMatchAnalytics
        {
            MatchSN = match.MATCH_SN,
            PlayerLevel = MonoSingleton<PCDataManager>.instance.level,
            EnemyLevel = MonoSingleton<Npc>.instance.selected.level,
            PlayerCurrentHP = (int)player.curHP,
            EnemyCurrentHP = (int)enemy.curHP,
            PlayerMaxHP = (int)player.maxHP,
            EnemyMaxHP = (int)enemy.maxHP,
            Winner = GameManager.instance.isPlayerWin == true ? eWinnerType.PLAYER : eWinnerType.ENEMY,
            PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
            CurrentRoundCount = GameManager.instance.currentRoundCount,
            PlayerAnalytics = GameManager.player.gameResultAttribute,
            EnemyAnalytics = GameManager.enemy.gameResultAttribute,
            EnemyAiID = (short)GameManager.instance.searchedData.aiUID,
            EnemyMemberIdx = match.TARGET_MEMBER_IDX,
            ReplayVideoTape = ReplayManager.instance.currentRecord,
            isAutoPlaying = GameManager.autoMode,
            isPerfectKo = GameManager.instance.isPerfect,
            isCleanKo = GameManager.instance.isCleanKO
        };

        // Serialising to a JSON string and parsing it back turns the analytics object into
        // JsonData, so it nests as an object rather than a string.
        sendObj["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(matchAnalytics));

        MaldivesUnityController.Instance.SendPacket("RevengeMatch/requestGameResult", sendObj, new MaldivesWWW.ResultListener((MaldivesResult reqResult, JsonData req, JsonData ack) =>
        {
            MatchResult matchResult = null;

            List<PlayLog> playLogList = null;

            bool changeWeek = false;
            long changedLeaderScore = 0;
            // On failure none of the ack fields are read, and the callback receives null lists, 0
            // and false.
            if (reqResult.isSuccess)
            {
                changeWeek = (bool)ack["CHANGE_WEEK"];
                changedLeaderScore = (long)ack["CHANGED_DIVISION_SCORE"];
                matchResult = JsonMapper.ToObject<MatchResult>(ack["MATCH_RESULT"].ToJson());
                // The play log is optional and stays null when the key is absent.
                if (JsonExtension.ContainsKey(ack, "PLAY_LOG_LIST"))
                    playLogList = JsonExtension.ParseArray<PlayLog>(ack["PLAY_LOG_LIST"]);
                DivisionRanking ranking = DivisionRanking.Parse(ack["CURRENT_DIVISION_RANKING"]);

                // The profile and division ranking are refreshed from the same ack before any
                // rewards are applied.
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
                MonoSingleton<DivisionLeagueManager>.instance.RefreshRankingList(ranking);

                // Both reward lists go through RewardService, which skips null or empty lists and
                // null entries.
                RewardService.ApplyReward(matchResult.levelupReward);
                RewardService.ApplyReward(matchResult.winningBonusReward);

                // The same ack is passed on to the time box and shop services so they can update
                // their own state.
                TimeBoxService.ResultChallengerMatch(ack);
                ShopService.RefreshPeriodProduct(ack, null);
            }

            // Unlike the other requests, no default handler is combined here, so a null callback
            // is checked before the call.
            if (result != null)
                result(reqResult, playLogList, matchResult, changedLeaderScore, changeWeek);
        }));
    }
}

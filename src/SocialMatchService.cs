/*
 * Drives one friend match as a sequence of server calls that share state through statics and
 * singletons. PickUser stores the chosen opponent in matchUserProfile. Through SetPickUserData and
 * MakeNpcData, that profile becomes a PcCharacterData placed in GameManager.searchedData and
 * selected on the Npc singleton. RequestGameStart and RequestGameResult then read the opponent's
 * memberIdx from searchedData, so both depend on a successful PickUser first. CanMatching and
 * GetRemainMatchTime derive the cooldown from a friend's LastSocialMatchDate, which
 * RequestGameStart updates from the server reply.
 */
using System;
using UnityEngine;

using MaldivesUnity;
using Marlboro.UserData;
using MaldivesUnity.LitJson;
using MaldivesUnity.Core.MaldivesWWW;
using MaldivesUnity.Util;
using Marlboro.MatchRound;
using Marlboro.MatchBot;
using Marlboro.Friend;
public class SocialMatchService
{
    public delegate void OnSearchResult(MaldivesResult result);
    public delegate void OnStartGameResult(MaldivesResult result);
    public delegate void OnMatchResult(MaldivesResult result, int changedFriendPoint, MatchResult matchResult, bool changeWeek);

    /// <summary>
    /// Holds the last successfully picked opponent until the next successful pick; a failed pick
    /// leaves the previous value in place. The same object is also handed to
    /// ReplayService.matchTargetProfile.
    /// </summary>
    public static MatchUserProfile matchUserProfile { get; private set; }
 
    public static void PickUser(long memberIdx, OnSearchResult result)
    {
        JsonData req = new JsonData();
        req[KEYS.REQ.REQUEST_MATCH.NPC_MEMBER_IDX] = memberIdx;

        MaldivesUnityController.Instance.SendPacket("SocialMatch/requestPickPlayer", req, new MaldivesWWW.ResultListener((MaldivesResult pick_result, JsonData req, JsonData ack) =>
        {
            if (pick_result.isSuccess)
            {
                // Order matters here: matchUserProfile must be assigned before SetPickUserData
                // runs, because that method reads it and returns early when it is null.
                matchUserProfile = JsonMapper.ToObject<MatchUserProfile>(ack[KEYS.RESPONSE_MATCH.PICKED_NPC_DATA].ToJson());
                ReplayService.matchTargetProfile = matchUserProfile;
                SetPickUserData();
            }
            if (result != null)
                result(pick_result);
        }));
    }

    public static void RequestGameStart(OnStartGameResult result)
    {
        JsonData req = new JsonData();
        // The opponent comes from searchedData, which SetPickUserData filled during the pick.
        // Without a prior successful PickUser, this sends whichever opponent was last stored
        // there.
        req[KEYS.REQ.REQUEST_MATCH.NPC_MEMBER_IDX] = MonoSingleton<GameManager>.instance.searchedData.memberIdx;
        
        MaldivesUnityController.Instance.SendPacket("SocialMatch/requestMatchStart", req, new MaldivesWWW.ResultListener((MaldivesResult start_result, JsonData req, JsonData ack) =>
        {
            if (start_result.isSuccess)
            {
                // Each block below runs only if its key is present in the reply, while the profile
                // refresh at the end runs on every success.
                if (ack.ContainsKey(KEYS.RESPONSE_MATCH.ENEMY_USER_DATA))
                {
                    var npcProfile = JsonMapper.ToObject<ProfileData>(ack[KEYS.RESPONSE_MATCH.ENEMY_USER_DATA].ToJson());
                    if (null != npcProfile)
                        MonoSingleton<Npc>.instance.ApplyBreakTimeAction(npcProfile.BreakTimeHpRecoveryCount, npcProfile.BreakTimeRageCount);
                }
                if (ack.ContainsKey(KEYS.RESPONSE_MATCH.ENEMY_LOG_DATA))
                {
                    var list = MaldivesUnity.LitJson.JsonExtension.ParseArray<PlayLog>(ack[KEYS.RESPONSE_MATCH.ENEMY_LOG_DATA]);
                    MonoSingleton<Npc>.instance.SetPlayLog(list);
                }
                if (ack.ContainsKey(KEYS.RESPONSE_MATCH.LAST_SOCIAL_MATCH_DATE))
                {
                    // The date arrives as a tick count and is turned into a DateTime with the
                    // ticks constructor. It is written to the matching friend so CanMatching
                    // measures the cooldown from it; when Find returns null, the date is dropped.
                    var lastSocialMatchDate = new DateTime((long)ack[KEYS.RESPONSE_MATCH.LAST_SOCIAL_MATCH_DATE]);
                    var friendData = MaldivesFriend.Find(MonoSingleton<GameManager>.instance.searchedData.memberIdx);
                    if (null != friendData)
                    {
                        friendData.LastSocialMatchDate = lastSocialMatchDate;
                    }
                }
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
            }
            
            if (result != null)
                result(start_result);
        }));
    }

    /// <summary>
    /// Must run after the fight has ended, because it reads live HP, the winner flags, the round
    /// count, total round time and the replay record from GameManager, GameTime and ReplayManager.
    /// </summary>
    public static void RequestGameResult(OnMatchResult resultMatch)
    {
        JsonData req = new JsonData();

        Character player = GameManager.player;
        Character enemy = GameManager.enemy;

        // HP values and round time are cast to int, which drops any fractional part.
        SocialMatchAnalytics analytics = new SocialMatchAnalytics
        {
            PlayerLevel = MonoSingleton<PCDataManager>.instance.level,
            EnemyLevel = MonoSingleton<Npc>.instance.selected.level,
            PlayerCurrentHP = (int)player.curHP,
            EnemyCurrentHP = (int)enemy.curHP,
            PlayerMaxHP = (int)player.maxHP,
            EnemyMaxHP = (int)enemy.maxHP,
            Winner = MonoSingleton<GameManager>.instance.isPlayerWin ? eWinnerType.PLAYER : eWinnerType.ENEMY,
            PlayedRoundTime = (int)GameTime.totalRoundTime,
            CurrentRoundCount = MonoSingleton<GameManager>.instance.currentRoundCount,
            PlayerAnalytics = GameManager.player.gameResultAttribute,
            EnemyAnalytics = GameManager.enemy.gameResultAttribute,
            EnemyMemberIdx = MonoSingleton<GameManager>.instance.searchedData.memberIdx,
            EnemyAiID = (short)MonoSingleton<GameManager>.instance.searchedData.aiUID,
            ReplayVideoTape = MonoSingleton<ReplayManager>.instance.currentRecord,
            isAutoPlaying = GameManager.autoMode,
            isPerfectKo = MonoSingleton<GameManager>.instance.isPerfect,
            isCleanKo = MonoSingleton<GameManager>.instance.isCleanKO,
        };

        // Serializing the analytics to a string and parsing it back yields a JsonData tree that
        // can be nested under MATCH_ANALYTICS in the request.
        req[KEYS.REQ.REQUEST_MATCH.MATCH_ANALYTICS] = JsonMapper.ToObject(JsonMapper.ToJson(analytics));

        MaldivesUnityController.Instance.SendPacket("SocialMatch/requestMatchGameResult", req, new MaldivesWWW.ResultListener((MaldivesResult reqResult, JsonData req, JsonData ack) =>
        {
            MatchResult result = null;
            bool changeWeek = false;
            int changeFriendPoint = 0;
            if (reqResult.isSuccess)
            {
                result = JsonMapper.ToObject<MatchResult>(ack[KEYS.RESPONSE_MATCH.MATCH_RESULT].ToJson());
                changeWeek = (bool)ack[KEYS.RESPONSE_MATCH.CHANGE_WEEKIDX];
                // The friend-point change is worked out on the client: the value is read before
                // RefreshProfile and subtracted afterwards, so 120 before and 135 after gives 15.
                // Moving this read below the refresh would make the result always 0.
                var before = MonoSingleton<PCDataManager>.instance.FriendPoint;
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack[KEYS.RESPONSE_COMMON.USER_DATA], true);
                changeFriendPoint = MonoSingleton<PCDataManager>.instance.FriendPoint - before;
                MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack);
            }

            // On failure the callback still runs, with a point change of 0, a null MatchResult and
            // changeWeek set to false.
            if (resultMatch != null)
                resultMatch(reqResult, changeFriendPoint, result, changeWeek);
        }));
    }

    /// <summary>
    /// Builds a fresh PcCharacterData from the picked profile. UserLevel is narrowed to byte, so a
    /// level of 256 would wrap to 0; the main glove and sub gear are resolved by MatchService.
    /// </summary>
    public static PcCharacterData MakeNpcData(MatchUserProfile profile)
    {
        ProfileData profileData = new ProfileData()
        {
            Level = (byte)profile.UserLevel,
            ProfileImageUrl = profile.ProfileImgUrl,
            UserName = profile.UserName,
            IntroMessage = profile.IntroMsg,
            Country = profile.Country,
            MemberIdx = profile.MemberIdx
        };
        var picked = new PcCharacterData();
        picked.costumeList = profile.Costumes;
        picked.stats = profile.StatData;
        picked.lootableGold = profile.LootableGolds;
        picked.acquirableLeaderScore = profile.AcquirableLeaderScore;
        picked.equipGearItem = MatchService.GetMainGlove(profile);
        picked.subGearItems = MatchService.GetSubGearItems(profile);
        picked.SetProfileData(profileData);
        return picked;
    }

    /// <summary>
    /// Does nothing when no profile has been picked. Otherwise, the new opponent replaces
    /// searchedData and its skills are installed on GameManager.enemy's Default skill group.
    /// RefreshEquipData then applies its gear, and the Npc singleton selects it last.
    /// </summary>
    public static void SetPickUserData()
    {
        if (matchUserProfile == null)
            return;

        PcCharacterData picked = MakeNpcData(matchUserProfile);
        if (picked == null)
            return;

        MonoSingleton<GameManager>.instance.searchedData = picked;
        var npc = GameManager.enemy;
        npc.skillSystem.SetSkills(Champion.Skill.SkillGroup.Default, picked.skills);
        picked.RefreshEquipData(npc, true);

        MonoSingleton<Npc>.instance.SelectNpc(picked);
    }

    // 친구대전 가능 여부
    public static bool CanMatching(FriendProfileData friend)
    {
        // Example with a 30-minute term: a last match at 12:00 ends the cooldown at 12:30, so this
        // returns false at 12:20 and true from 12:30 on, compared against UTC now.
        var endTime = friend.LastSocialMatchDate.AddMinutes(MonoSingleton<Constants>.instance.SocialMatchTerm);
        return endTime <= CommonUtil.UTCNow;
    }

    // 친구대전 남은 시간
    public static TimeSpan GetRemainMatchTime(FriendProfileData friend)
    {
        // The result turns negative once the cooldown has passed. With the same 12:00 match and
        // 30-minute term, at 12:40 it returns minus ten minutes, so a caller that displays it
        // needs CanMatching or a clamp.
        var endTime = friend.LastSocialMatchDate.AddMinutes(MonoSingleton<Constants>.instance.SocialMatchTerm);
        return endTime - CommonUtil.UTCNow;
    }
}

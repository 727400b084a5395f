/*
 * Handles server calls for match replays and cheat reports, and converts between the
 * MatchUserProfile format used in matches and the PcCharacterData used by in-game characters. Each
 * request builds a JsonData body, sends it through MaldivesUnityController.SendPacket, and maps
 * the ack into a typed value before invoking the caller's optional callback. The static profile
 * properties are shared across screens: RevengeService stores the chosen opponent in
 * matchTargetProfile, and the boss getters read matchPlayerProfile. BackUpUserProfile and
 * RestoreUserProfile work as a pair around PCDataManager.UserProfileBackUp, and the restore path
 * rebuilds the player character through InitCharacter.
 */
using Champion.Skill;
using Marlboro;
using Marlboro.CostumeSet;
using Marlboro.GameItem;
using Marlboro.MatchBot;
using Marlboro.MatchRound;
using Marlboro.Replay;
using Evdebex.Skill;
using Marlboro.UserData;
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using System.Collections.Generic;

public class ReplayService : MonoSingleton<ReplayService>
{
    #region Replay
    /// <summary>
    /// Callback for ReportCrackUser; the count is 0 whenever the request fails.
    /// </summary>
    public delegate void OnReportCrackUser(MaldivesResult result, byte remainCrackerReportCount);
    /// <summary>
    /// Callback for RequestReplay; videoTape is null whenever the request fails.
    /// </summary>
    public delegate void OnRequestReplay(MaldivesResult result, ReplayVideo videoTape);

    /// <summary>
    /// Profile of the current opponent, written by RevengeService.RequestRevengePlayer when an
    /// opponent is picked; static, so it outlives any single screen.
    /// </summary>
    public static Marlboro.MatchBot.MatchUserProfile matchTargetProfile { get; set; }
    /// <summary>
    /// Read by GetPlayerMainGlove and GetPlayerEquipGears, which both return null while this is
    /// unset.
    /// </summary>
    public static Marlboro.MatchBot.MatchUserProfile matchPlayerProfile { get; set; }

    #region Unity
    public override void OnReset()
    {
    }
    #endregion

    #region Replay
    public void RequestReplay(long match_id, eModeType mode_type, OnRequestReplay result)
    {
        JsonData sendObj = new JsonData();
        sendObj["MATCH_ID"] = match_id;
        sendObj["MODE_TYPE"] = (int)mode_type;

        // The lambda runs when the server answers, so the callback is asynchronous; the mode enum
        // is sent as its int value.
        MaldivesUnityController.Instance.SendPacket("Replay/RequestReplayData", sendObj, new MaldivesWWW.ResultListener((MaldivesResult request_result, JsonData req, JsonData ack) =>
        {
            ReplayVideo replay = null;
            
            if (request_result.isSuccess)
            {
                // The REPLAY_VIDEO node is turned back into a JSON string so JsonMapper can map it
                // onto the typed ReplayVideo.
                replay = JsonMapper.ToObject<Marlboro.Replay.ReplayVideo>(ack["REPLAY_VIDEO"].ToJson());
            }

            // The callback is optional; a null callback still sends the request but discards the
            // result.
            if (result != null)
                result(request_result, replay);
        }));
    }

    public void ReportCrackUser(long enemy_member_idx, long match_id, eModeType mode_type, OnReportCrackUser result)
    {
        JsonData sendObj = new JsonData();
        sendObj["ENEMY_MEMBER_IDX"] = enemy_member_idx;
        sendObj["MATCH_ID"] = match_id;
        sendObj["MODE_TYPE"] = (int)mode_type;

        // Sends the enemy, match and mode so the server can tie the report to one match; the reply
        // carries how many reports remain.
        MaldivesUnityController.Instance.SendPacket("Replay/ReportCrackUser", sendObj, new MaldivesWWW.ResultListener((MaldivesResult request_result, JsonData req, JsonData ack) =>
        {
            byte remainCount = 0;

            if (request_result.isSuccess)
            {
                // JsonData is unboxed to int, then narrowed to byte; in the default unchecked
                // context a value above 255 wraps, for example 300 becomes 44.
                remainCount = (byte)(int)ack["REMAIN_COUNT"];
            }

            if (result != null)
                result(request_result, remainCount);
        }));
    }
    #endregion
    #endregion

    #region Character

    /// <summary>
    /// 캐룩터 데이터를 생성한다.
    /// </summary>
    public static PcCharacterData MakeCharacterData(Marlboro.MatchBot.MatchUserProfile profile)
    {
        // Profile fields go into a separate ProfileData that is attached only after the skills and
        // gear are set.
        ProfileData profileData = new ProfileData();
        profileData.Level = profile.UserLevel;
        profileData.ProfileImageUrl = profile.ProfileImgUrl;
        profileData.UserName = profile.UserName;
        profileData.IntroMessage = profile.IntroMsg;
        profileData.Country = profile.Country;
        profileData.MemberIdx = profile.MemberIdx;
        
        // A BotCharacterData is built and returned through its PcCharacterData type, so callers
        // get bot-backed character data.
        BotCharacterData charProfile = new BotCharacterData();
        charProfile.costumeList = profile.Costumes;
        charProfile.stats = profile.StatData;
        charProfile.lootableGold = profile.LootableGolds;
        charProfile.acquirableLeaderScore = profile.AcquirableLeaderScore;
        // Main glove and sub gear are picked out of the profile by MatchService rather than copied
        // field by field.
        charProfile.equipGearItem = MatchService.GetMainGlove(profile);
        charProfile.subGearItems = MatchService.GetSubGearItems(profile);

        charProfile.clanSkillList = profile.ClanSkillList;
        charProfile.clanSkillSlot = profile.ClanSkillSlot;

        // Skills and slots are passed together so SetSkills can match each slot to its skill list.
        charProfile.SetSkills(profile.Skills, profile.SkillSlots);

        charProfile.vipInfo = profile.VipData;

        charProfile.SetProfileData(profileData);

        return charProfile;
    }

    /// <summary>
    /// 캐룩터 데이터를 생성한다.
    /// </summary>
    public static Marlboro.MatchBot.MatchUserProfile MakeCharacterData(PcCharacterData profile, List<SkillItem> skills, List<SkillSlotItem> skillSlots)
    {
        // Reverse conversion: character data plus separately supplied skill lists become a
        // MatchUserProfile; the level is narrowed to short.
        Marlboro.MatchBot.MatchUserProfile charProfile = new Marlboro.MatchBot.MatchUserProfile()
        {
            UserName = profile.name,
            UserLevel = (short)profile.level,
            StatData = profile.stats,
            SkillSlots = skillSlots,
            Skills = skills,
            ProfileImgUrl = profile.Thumbnail_Url,
            IntroMsg = profile.Reply,
            Country = profile.Country,
            MemberIdx = profile.memberIdx,
            Costumes = profile.costumeList,
            ClanSkillList = profile.clanSkillList,
            ClanSkillSlot = profile.clanSkillSlot,
            SCORE = profile.LeaderScore
        };

        return charProfile;
    }

    /// <summary>
    /// 플레이어의 MatchUserProfile을 생성한다.
    /// </summary>
    public static Marlboro.MatchBot.MatchUserProfile MakePlayerProfile()
    {
        // Stays null when PCDataManager has no skill preset, so the profile then carries null
        // SkillSlots.
        List<SkillSlotItem> skillSlots = null;
        SkillPreset skillPreset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
        if (skillPreset != null)
        {
            skillSlots = skillPreset.ToList();
        }

        List<SkillItem> skills = new List<SkillItem>();
        // Only entries that are SkillItem are kept; other BaseSkillItem kinds are left out of the
        // profile.
        List<BaseSkillItem> equipSkills = MonoSingleton<PCDataManager>.instance.GetEquipSkills();
        for (int i = 0; i < equipSkills.Count; ++i)
        {
            if (equipSkills[i] is SkillItem)
                skills.Add(equipSkills[i] as SkillItem);
        }

        // Snapshot of the local player drawn from PCDataManager, GameItemManager, ClanManager and
        // VipManager as they stand at call time.
        Marlboro.MatchBot.MatchUserProfile charProfile = new Marlboro.MatchBot.MatchUserProfile()
        {
            UserName = MonoSingleton<PCDataManager>.instance.userName,
            UserLevel = (short)MonoSingleton<PCDataManager>.instance.level,
            StatData = MonoSingleton<PCDataManager>.instance.stats,
            SkillSlots = skillSlots,
            Skills = skills,
            ProfileImgUrl = MonoSingleton<PCDataManager>.instance.ThumbnailUrl,
            IntroMsg = MonoSingleton<PCDataManager>.instance.Reply,
            Country = MonoSingleton<PCDataManager>.instance.Country,
            MemberIdx = MonoSingleton<PCDataManager>.instance.MEMBER_IDX,
            Costumes = MonoSingleton<GameItemManager>.instance.equipCostumeList,
            ClanSkillList = MonoSingleton<ClanManager>.instance.clanSkillItemList,
            ClanSkillSlot = MonoSingleton<ClanManager>.instance.clanSkillSlotInfo,
            VipData = MonoSingleton<VipManager>.instance.GetCurrentEquip(),
            GearItems = MonoSingleton<GameItemManager>.instance.GetEquipGears(),
            GearSlot = MonoSingleton<GameItemManager>.instance.GetMainGlove_Slot(),
            SCORE = MonoSingleton<PCDataManager>.instance.LeaderScore
        };

        return charProfile;
    }

    public static void InitCharacter(Character character, Marlboro.MatchBot.MatchUserProfile matchProfile)
    {
        // Either argument null makes the whole call a no-op.
        if (matchProfile == null || character == null)
            return;

        PcCharacterData charData = MakeCharacterData(matchProfile);

        if (charData == null)
            return;

        // Skills go into the Default group before the equip refresh, and stats are then set
        // straight from the profile's StatData.
        character.skillSystem.SetSkills(SkillGroup.Default, charData.skills);

        charData.RefreshEquipData(character, true);
        
        character.stats.SetData(matchProfile.StatData);

        // Any character other than the player is also registered as the selected NPC, which
        // RevengeService later reads for the enemy level.
        if (!GameManager.IsPlayer(character))
        {
            MonoSingleton<Npc>.instance.SelectNpc(charData);
        }
    }
    
    public static void BackUpUserProfile()
    {
        // Stores a fresh snapshot, replacing any earlier backup.
        MonoSingleton<PCDataManager>.instance.UserProfileBackUp = MakePlayerProfile();
    }

    /// <summary>
    /// 저장된 백업 데이터로 플레이어 캐릭터 데이터를 복구시킨다.
    /// </summary>
    public static void RestoreUserProfile()
    {
        // Does nothing without a prior BackUpUserProfile; the backup is not cleared, so restoring
        // again applies the same snapshot.
        Marlboro.MatchBot.MatchUserProfile matchProfile = MonoSingleton<PCDataManager>.instance.UserProfileBackUp;
        if (matchProfile == null)
            return;

        // Clan skills are written back to ClanManager before the player character is rebuilt from
        // the snapshot.
        MonoSingleton<ClanManager>.instance.SetMyClanSkill(matchProfile.ClanSkillList, matchProfile.ClanSkillSlot);

        InitCharacter(GameManager.player, matchProfile);
    }

    #endregion

    #region BOSS

    public static GearItem GetPlayerMainGlove()
    {
        // Null until matchPlayerProfile has been assigned.
        if (matchPlayerProfile == null)
            return null;

        return MatchService.GetMainGlove(matchPlayerProfile);
    }

    public static List<GearItem> GetPlayerEquipGears()
    {
        if (matchPlayerProfile == null)
            return null;

        // Returns the profile's own list object, not a copy made here.
        return matchPlayerProfile.GearItems;
    }

    #endregion
}

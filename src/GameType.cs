/*
 * Enumerates every screen and mode the game can switch to, plus groggy severity levels and the
 * stages of an opponent search. GameType gives every member an explicit number, so members can be
 * reordered freely, but each new member needs a number that is not already used. The numbering
 * runs 0 to 54 and then restarts at 1000.
 */
using System;

public enum GameType
{
    Invalid = 0,
    None = Invalid,
    Menu = 1,
    Shop = 2,
    Training = 3,
    ArcadeWorldMap = 4,
    ArcadeCharacterSelect = 5,
    ArcadeExhibitionMode = 6,
    ArcadeFightMode = 7,
    LeagueSelect = 8,
    LeaguePlayerSearch = 9,
    LeagueFight = 10,
    Revenge = 11,
    SocialMatch = 12,
    EventMatch = 13,
    GameResult = 14,
    EventNews = 15,
    ClassLeagueRank = 16,
    SkillTraining = 17,
    Coach = 18,
    MyInfo = 19,
    ShopSelect = 20,
    ShowGloveShop = 21,
    ShowCostumeShop = 22,
    GloveCombine = 23,
    GloveUpgrade = 24,
    RevengeWaitMode = 25,
    RevengeFightMode = 26,
    RankerMatchWaitMode = 27,
    RankerMatchFightMode = 28,
    InGameTutorialMode = 29,
    SkillShopMode = 30,
    SkillCompleteMode = 31,
    SelectMatchMode = 32,
    GloveLimitUpgrade = 33,
    /// <summary>
    /// The obsolete survival modes still occupy 34 to 37, and each use of them triggers a compiler
    /// warning.
    /// </summary>
    [Obsolete("deprecated")]
    SurvivalSelectCupMode = 34,
    [Obsolete("deprecated")]
    SurvivalMapMode = 35,
    [Obsolete("deprecated")]
    SurvivalExhibitionMode = 36,
    [Obsolete("deprecated")]
    SurvivalFightMode = 37,
    InGameTutorialSelectMode = 38,
    GloveDictionary = 39,
    UserProfileMode = 40,
    InAppMode = 41,
    LeagueUpdateMode = 42,
    GloveGachaEffectMode = 43,
    ClanMemberMode = 44,
    ClanProfileMode = 45,
    ClanExhibitionMode = 46,
    ClanWaitMode = 47,
    ClanFightMode = 48,
    ClanDefenseGloveMode = 49,
    ClanDefenseSkillMode = 50,
    ReplayWaitMode = 51,
    ReplayFightMode = 52,
    SocialMatchWaitMode = 53,
    SocialMatchFightMode = 54,
    /// <summary>
    /// The numbers 55 to 999 are unused. Casting an int in that range gives an unnamed value, and
    /// Enum.IsDefined returns false for it.
    /// </summary>
    EventDifficultySelectMode = 1000,
    EventCharacterSelectMode = 1001,
    EventWaitMode = 1002,
    EventFightMode = 1003,
    ClanLeagueAwardMode = 1004,
    SkillEnterMode = 1005,
    SkillCoachMode = 1006,
    SkillTreeMode = 1007,
    GearEnterMode = 1008,
    GearManagementMode = 1009,
    GearSellMode = 1010,
    GearUpgradeMode = 1011,
    GearExchangeMode = 1012,
    VipUpgradeMode = 1013,
    GearModifyMode = 1014,
    GloveLookChangeMode = 1015,
    GearOptionChangeMode = 1016,
    SocialMode = 1017,
    MedalShopMode = 1018,
    LeaderBoardMode = 1019,
    CharacterMode = 1020,
    OutfitMode = 1021,
    MakeupMode = 1022,
    PreGameResultMode = 1023,
    GearGradeUpMode = 1024,
    ProfileMode = 1025,
    SuperRichMode = 1026,
    PromoterMatchFightMode = 1027,
    SkillCoachLevelUpMode = 1028,
    ProfileMode_Mine = 1029,
    SuperrichPurchaseMode = 1030,
    TutorialFightMode = 1031,
    IntroTutorialMode = 1032,
    /// <summary>
    /// The four intro steps are consecutive, 1033 to 1036.
    /// </summary>
    TutorialIntro01 = 1033,
    TutorialIntro02 = 1034,
    TutorialIntro03 = 1035,
    TutorialIntro04 = 1036,
    GearGradeUpEffectMode = 1037,
    SkillPreview = 1038,
    GearResultMode = 1039,
    PhotoMatchFightMode = 1040,
    PhotoMatchWaitMode = 1041,
    CharacterCreateMode = 1042,
    ClanMainMode = 1043,
    ClanManagementMode = 1044,
    ClanDonationMode = 1045,
    ClanDonationEffectMode = 1046,
    SponsorManage = 1047,
    SponsorInfo = 1048,
    CreditMode = 1049,
    PromoterMatchPreviewMode = 1050,
    MegaPunchPreview = 1051,
    GroupMatchSelect = 1052,
    GroupMatchFight = 1053,
    PlayerProfileMode = 1054,
    OpponentProfileMode = 1055,
}

/// <summary>
/// Severity rises with the number, so a check such as state &gt;= Warning covers both Warning and
/// Dangerous.
/// </summary>
public enum GroggyState
{
    Invalid = 0,
    Normal = 1,
    Warning = 2,
    Dangerous = 3,
}

/// <summary>
/// Revenge = 5 is numbered after SearchFailed, not as one of the search steps.
/// </summary>
public enum OpponentSearchState
{
    Invalid = 0,
    PlayerStateInit = 1,
    SearchStart = 2,
    SearchEnd = 3,
    SearchFailed = 4,
    Revenge = 5,
}

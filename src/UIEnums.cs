/// <summary>
/// UI enums for win-point sprites and animations, dialog buttons, tutorial checkout targets, fade
/// direction, help popup topics and image kinds. Every member has an explicit value, so reordering
/// the members keeps their numbers.
/// </summary>
public enum BackWinPointSpriteType
{
    OPAQUE_GRAY = 0,
    TRANSLUCENT_WHITE = 1,
    TRANSLUCENT_WHITE_OUTLINE = 2,
}

public enum ButtonType
{
    _OK = 0,
    _CANCEL = 1,
    _YES = 2,
    _NO = 3,
    _CLOSE = 4,
    /// <summary>
    /// Five generic slots, 5 to 9, follow the five fixed buttons.
    /// </summary>
    _CUSTOM_1 = 5,
    _CUSTOM_2 = 6,
    _CUSTOM_3 = 7,
    _CUSTOM_4 = 8,
    _CUSTOM_5 = 9,
}

public enum CheckOutGameTutorial
{
    VIP_BUTTON = 0,
    OPTION_EXIT_BUTTON = 1,
}

public enum ClanWinPointAnimationType
{
    PING_PONG = 0,
    DROP_DOWN = 1,
    JUMPING = 2,
}

public enum ClanWinPointShowType
{
    NONE = 0,
    ME = 1,
    ALL = 2,
}

public enum FadeEffectType
{
    Fade_Out = 0,
    Fade_In = 1,
}

public enum HelpPopupType
{
    GloveShop = 0,
    SkillShop = 1,
    TrainingShop = 2,
    GloveDictionary = 3,
    Opponent = 4,
    OpponentArcade = 5,
    SkillPreset = 6,
    Clan = 7,
    ClanJoin = 8,
    ClanBenefits = 9,
    ClanAttendRewardHelp = 10,
    GearOptionChange = 11,
    ClanRemainAttackCount = 12,
    EventLeague = 13,
    EventDifficultySelect = 14,
    ClanSkill = 15,
    /// <summary>
    /// The topics are numbered 0 to 16 with no gaps.
    /// </summary>
    ClanExhibition = 16,
}

public enum ImageType
{
    Texture = 0,
    Sprite = 1,
}

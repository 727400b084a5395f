/*
 * Defines the named user actions that can be logged and a base logger that hands each action with
 * its string arguments to a per-action handler. Subclasses fill actionFuncTable, and LogManager
 * passes each action to every logger it holds, so an action a logger has no handler for is
 * silently skipped by that logger.
 */
using System;
using System.Collections.Generic;

public class LogBase
{
    /// <summary>
    /// Members after Invalid are numbered in declaration order, so inserting or removing one
    /// renumbers everything after it.
    /// </summary>
    public enum ActionName
    {
        Invalid = 0,
        SKILL_PREVIEW,
        GEAR_MAXLEVEL,
        /// <summary>
        /// Obsolete members still take a value, so the members after them keep their numbers.
        /// </summary>
        [System.Obsolete("don't use")] GAME_BALANCE,
        SKILL_HELP,
        LEAGUE_LEADERBOARD,
        PROFILE_VIEW,
        GAME_GETBOX,
        START_GAME_GETBOX,
        DEFENSERECORD_VIEW,
        REPLAY_VIEW,
        START_BOX_OPEN_5M,
        START_BOX_OPEN_30M,
        START_BOX_OPEN_3H,
        START_BOX_OPEN_8H,
        START_BOX_OPEN_12H,
        START_BOX_OPEN_24H,
        [System.Obsolete("don't use")] BOX_OPEN_5M,
        [System.Obsolete("don't use")] BOX_OPEN_30M,
        [System.Obsolete("don't use")] BOX_OPEN_3H,
        [System.Obsolete("don't use")] BOX_OPEN_8H,
        [System.Obsolete("don't use")] BOX_OPEN_12H,
        [System.Obsolete("don't use")] BOX_OPEN_24H,
        OBB_ERROR,
        PERMISSION_GRANTED,
        PERMISSION_DENIED,
        REPLAY_VIEW_SUCCESS,
        REPLAY_VIEW_FAIL,
        PHOTOMATCH_VIEW,
        SHARE_DONE,
        SHARE_SKIP,
        STARTERPACK_POPUP_OPEN_AUTO,
        STARTERPACK_POPUP_OPEN_MANUAL,
        STARTERPACK_POPUP_CLOSE_AUTO,
        STARTERPACK_POPUP_CLOSE_MANUAL,
        STARTERPACK_POPUP_BUY_AUTO,
        STARTERPACK_POPUP_BUY_MANUAL,
        STARTERPACK_SHOP_BUY,
        FACEBOOK_POPUP_OPEN_AUTO,
        FACEBOOK_POPUP_CLOSE_AUTO,
        FACEBOOK_POPUP_CONNECT,
        BLINDMATCHPOPUP_OPEN,
        BLINDMATCH_PLAY_SUCCESS,
        BLINDMATCH_PLAY_FAIL,
        SYSMESSAGE_INFOPOPUP_GOSHOP,
        SYSMESSAGE_INFOPOPUP_BUTTON_GOSHOP,
        PUSH_AGREE_SHOW,
        PUSH_AGREE_OK,
        PUSH_AGREE_CANCEL,
        OPTION_CHANGE_USE,
        OPTION_VALUECHANGE_USE,

        //스폰서, 착용효과 관련
        SPONSOR_PARAM_BEGIN,
        SPONSOR_OPTIONCHANCE,
        SPONSOR_OPTIONCHANCE_SUCCESS,
        SPONSOR_INFO_VIEW_EVENT_RENEWAL, //SponsorshipInfoPopup에서 능력치 연장(만료일 있음)
        SPONSOR_INFO_VIEW_EVENT_UNRENEWED, //SponsorshipInfoPopup에서 능력치 연장(만료일 없음)
        SPONSOR_PARAM_END,

        SPONSOR_NO_PARAM_BEGIN,
        SPONSOR_MAIN_VIEW_EVENT_RENEWAL, //ShopTopMenu에서 능력치 연장(만료일 있음)
        SPONSOR_MAIN_VIEW_EVENT_UNRENEWED, //ShopTopMenu에서 능력치 연장(만료일 없음)
        SPONSOR_GEARPOPUP_OPEN_DEFAULT, //퀵아이템 구매팝업에서 사용되던거 정리.
        SPONSOR_GEARPOPUP_OPEN_GOSHOP, //퀵아이템 구매팝업에서 사용되던거 정리.
        SPONSOR_GEARPOPUP_OPEN_GOGEAR, //퀵아이템 구매팝업에서 사용되던거 정리.
        SPONSOR_GEARPOPUP_GOSHOP, //퀵아이템 구매팝업에서 사용되던거 정리.
        SPONSOR_GEARPOPUP_GOGEAR, //퀵아이템 구매팝업에서 사용되던거 정리.
        SPONSOR_NO_PARAM_END,

        //AdMobController
        ADMOB_EVENT_BEGIN,
        ADMOB_LOAD_REQUEST,//광고 Load 요청 후
        ADMOB_LOAD_SUCCESS,//광고 Load 성공.
        ADMOB_LOAD_FAIL,//광고 Load 실패.
        ADMOB_VIDEO_START,//광고 Start
        ADMOB_VIDEO_REWARD,//광고 다본 후.
        ADMOB_VIDEO_LEFT,//중간에 나간다.
        ADMOB_EVENT_END,

        ADMOB_FUNCTION_SHOW,
        ADMOB_FUNCTION_USE,

        //Deadline
        DEADLINE_POPUP_OPEN,
        DEADLINE_POPUP_BUY,

        GEAR_SPONSOR_MENU_CLICK,
        GEAR_SPONSOR_MENU_EMPTY_CLICK,
        GLOVE_OPTION_BEFORE,
        GLOVE_OPTION_VALUE,
        shop_dc_popup_open,
        shop_dc_popup_open_auto,
        shop_dc_popup_close,
        shop_dc_popup_close_auto,
        shop_dc_popup_purchase,
        shop_dc_popup_purchase_auto,

        [System.Obsolete("OBB 에러가 발생하는 유저만 권한 요청을 하도록 개선.퍼널에서 제외합니다.")] PERMISSION_CHECK,
        [System.Obsolete("OBB 에러가 발생하는 유저만 권한 요청을 하도록 개선.퍼널에서 제외합니다.")] OBB_CHECK,

        SPLASH_PLAY,
        SERVER_CHECK,
        RESOURCE_CHECK,
        RESOURCE_DOWNLOAD,
        AUTH,
        GOOGLE_PLAY_CHECK,
        GOOGLE_PLAY_INIT,
        SIGN_UP,
        INTRO_CUTSCENE01,
        INTRO_CUTSCENE01_SKIP,
        INTRO_LOADING,

        /// <summary>
        /// LogManager reaches these and the other suffixed members by building their names as text
        /// and parsing them, so renaming a member cuts that link without any compile error.
        /// </summary>
        TUTORIAL_CONTROL_JAB_L,
        TUTORIAL_CONTROL_JAB_R,
        TUTORIAL_CONTROL_JAB,

        //스트레이트
        TUTORIAL_CONTROL_HOOK_L,
        TUTORIAL_CONTROL_HOOK_R,
        TUTORIAL_CONTROL_HOOK,

        //어퍼컷
        TUTORIAL_CONTROL_UPPER_L,
        TUTORIAL_CONTROL_UPPER_R,
        TUTORIAL_CONTROL_UPPER,

        TUTORIAL_CONTROL_G1,
        TUTORIAL_CONTROL_C7,
        TUTORIAL_CONTROL_C8,
        TUTORIAL_CONTROL_C9,
        TUTORIAL_CONTROL_C10,
        TUTORIAL_CONTROL_G2,
        TUTORIAL_CONTROL_C11,
        TUTORIAL_CONTROL_C12,
        TUTORIAL_CONTROL,

        INTRO_CUTSCENE02,
        INTRO_CUTSCENE02_SKIP,
        INTRO_CUTSCENE03,
        CHARACTER_BODYTYPE,
        CHARACTER_NAME,
        CHARACTER_CREATE,
        INTRO_CUTSCENE04,

        /// <summary>
        /// LogManager formats the tutorial id with two digits, so id 1 becomes TUTORIAL_END_01; ids
        /// without a matching member are not logged.
        /// </summary>
        TUTORIAL_END_01,
        TUTORIAL_END_12,
        TUTORIAL_END_02,
        TUTORIAL_END_03,
        TUTORIAL_END_13,
        TUTORIAL_END_20,
        TUTORIAL_END_21,
        TUTORIAL_END_26,
        TUTORIAL_END_27,
        TUTORIAL_END_28,
        TUTORIAL_END_29,

        /// <summary>
        /// AchievementAction appends the achievement id unpadded and returns early when no member
        /// matches.
        /// </summary>
        ACHIEVEMENT_END_308001,
        ACHIEVEMENT_END_308002,
        ACHIEVEMENT_END_308003,
        ACHIEVEMENT_END_500005,
        ACHIEVEMENT_END_500006,
        ACHIEVEMENT_END_500007,
        ACHIEVEMENT_END_500008,
        ACHIEVEMENT_END_500009,
        ACHIEVEMENT_END_500010,
        ACHIEVEMENT_END_500011,

        /// <summary>
        /// OnIndicatorEnd goes through the string overload, which drops names that fail to parse.
        /// </summary>
        INDICATOR_END_909,
        INDICATOR_END_910,
    }

    /// <summary>
    /// Not created here; a subclass must fill it before UserAction is called.
    /// </summary>
    protected Dictionary<ActionName, ActionFunction> actionFuncTable;

    /// <summary>
    /// The handler receives the action itself, so one function can serve several actions.
    /// </summary>
    protected delegate void ActionFunction(ActionName name, params string[] args);

    public LogBase() { }

    /// <summary>
    /// Actions missing from the table do nothing; subclasses can override to change dispatch.
    /// </summary>
    public virtual void UserAction(ActionName actionName, params string[] args)
    {
        ActionFunction func = null;
        actionFuncTable.TryGetValue(actionName, out func);
        if (func != null)
        {
            func(actionName, args);
        }
    }

    public bool IsTrackingEvent(ActionName action)
    {
        // True only when the table exists and holds a handler for the action.
        return (actionFuncTable != null && actionFuncTable.ContainsKey(action));
    }
}

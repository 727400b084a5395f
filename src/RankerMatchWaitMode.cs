/*
 * Waits before a ranker match with the opponent visible. Entering initialises the mode, starts
 * idle motions and refreshes the panel; leaving returns the boxers to default idle. A fight
 * request passes the protection check, then sends a single ranker start request guarded by
 * isRequestGameStart. Success stops the main music, plays the referee cue and switches to the
 * ranker fight mode. Failures pick a popup by error code and then refresh the opponent's ranking
 * profile. Dismissing the mode clears searchedData.
 */
using UnityEngine;

using Champion.UI;
using Champion.SceneManagement;
using MaldivesUnity;
using Marlboro.Xml;
using Marlboro.DivisionLeague;

class RankerMatchWaitMode : GameMode
{
    ///-------------------------------------------------------------------
    public RankerMatchWaitMode()
        : base( GameType.RankerMatchWaitMode )
    {
    }

    ///-------------------------------------------------------------------
    public bool isRequestGameStart { get; set; }

    ///-------------------------------------------------------------------
    public override bool isShowEnemy
    {
        get { return true; }
    }

    ///-------------------------------------------------------------------
    public override void PreProcessor()
    {
        // Camera following is switched off before the mode is set up.
        GameManager.instance.gameCamera.isFollowing = false;
    }

    ///-------------------------------------------------------------------
    public override void Initialization()
    {
        base.Initialization();
    }

    ///-------------------------------------------------------------------
    public override void OnEnterMode()
    {
        // Initialization and the idle motion run before base.OnEnterMode here, the reverse of the
        // league search screen's order.
        Initialization();

        ApplyWaitMotion();

        base.OnEnterMode();

        UIPanelManager.instance.RefreshCurPanel();
        GameManager.instance.SetMatchType( Marlboro.MatchRound.MatchType.RANKER );
    }

    ///-------------------------------------------------------------------
    public override void OnLeaveMode()
    {
        // Boxers are returned to default idle before the base leave step.
        ApplyDefaultIdle();

        base.OnLeaveMode();
    }

    ///-------------------------------------------------------------------
    protected void CheckResult(MaldivesResult result)
    {
        // Callback for a pending protection check; only success starts the fight.
        if (result.isSuccess)
        {
            //매치 시작
            StartFight();
        }
        else
        {
            UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode);
        }
    }

    ///-------------------------------------------------------------------
    public void OnFight()
    {
        //매치가 가능한 상태이면
        //게임 시작
        //매치가 불가능한 상태이면 다시 뉴비 보호등에 대한 확인을 진행
        if (MatchService.CheckProtected(CheckResult))
            return;

        // Reached when no protection check is pending; otherwise CheckResult starts the fight once
        // the check succeeds.
        StartFight();
    }

    ///-------------------------------------------------------------------
    private void StartFight()
    {
        // Repeated taps are ignored while a start request is outstanding.
        if (isRequestGameStart)
            return;

        isRequestGameStart = true;

        //게임 시작 가능한 상태 확인
        RankerMatchService.RequestGameStart( ( MaldivesResult onStartGameResult ) => 
        {
            // On success the mode changes within the current scene rather than loading a new one.
            if( onStartGameResult.isSuccess == true )
            {
                //사운드 재생
                AudioController.Stop( "BGM_Main" );
                AudioController.Play( "Referee_Fight" );
                GameManager.instance.ChangeGameMode( GameType.RankerMatchFightMode );

            }
            // 에러인 경우
            else
            {
                // 30005 랭커매치 출전자격 미달
                // 90003 진입 횟수 부족
                // 30006 주간 참여 사용자 아님
                // 30008 진행중인 랭커매치
                if( onStartGameResult.errorCode == 30005 || onStartGameResult.errorCode == 90003 || onStartGameResult.errorCode == 30006 || onStartGameResult.errorCode == 30008 )
                    UIPopupShortcut.CanNotStartRankerMatchPopup( onStartGameResult.errorCode );

                else if( onStartGameResult.errorCode == 90004 )
                {
                    // For this code, the title and description are looked up by key in the string
                    // table and shown with a texture image.
                    string title = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem( "Popup_SuperShielderGuide_Title" );
                    string content = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem( "Popup_SuperShielderGuide_Desc" );
                    UIPopupUtil.ShowImagePopup( title, content, ImageType.Texture, "Textures/Reward_Icon/TCH_InappGUI_itm_Battleshield" );
                }
                else
                    UIPopupShortcut.CreateServerRequestFailed( onStartGameResult );

                // 랭킹정보 갱신
                DivisionLeagueManager.instance.GetDivisionRankingProfileData(
                    GameManager.instance.searchedData.memberIdx
                    , () => { }
                );
            }

            // Cleared after both outcomes, so the player can retry after any failure. The ranking
            // refresh above is only requested, not awaited, and it reads searchedData.memberIdx,
            // so an opponent must still be set when a start fails.
            isRequestGameStart = false;
        }
        );
    }

    public override bool DismissMode()
    {
        // Clears the opponent so later screens start without one, then returns true.
        GameManager.instance.searchedData = null;
        return true;
    }
}

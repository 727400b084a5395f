/*
 * Drives the opponent search screen. A search clears the current opponent, sets SearchStart, and
 * after a growing delay asks the server for a match player. The callback stores searchedData,
 * builds the enemy's skills and equipment, and sets SearchEnd. Every state change is pushed to
 * stateChangedEvent together with whether the search type auto-starts the match. Starting a fight
 * runs the protection check, then a single start request guarded by isRequestGameStart, and
 * success loads the league fight scene. Idle coroutines animate both boxers, the enemy's according
 * to the search state. A static profile cache lets a returning screen rebuild the last opponent.
 */
using Champion;
using Champion.SceneManagement;
using Champion.Game;
using Champion.Skill;
using Champion.UI;
using Marlboro;
using Marlboro.Clan;
using Marlboro.ExceptionCode;
using Marlboro.MatchBot;
using Marlboro.Xml;
using MaldivesUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TierContainer = Marlboro.Xml.SettingContainer<Marlboro.Xml.Definitions.MatchRound.TierType, Marlboro.MatchRound.TierData>;

/// <summary>
/// 진행 가능한 매치 상대가 있는지 찾는 상태의 모드
/// </summary>
public class PlayerSearchMode : GameMode
{
    /// <summary>
    /// Read by the enemy idle coroutine and by CanSearchNow; changes that listeners must hear about
    /// go through SetState.
    /// </summary>
    public OpponentSearchState _opponentSearchState = OpponentSearchState.Invalid;
    public OpponentSearchState opponentSearchState
    {
        get { return _opponentSearchState; }
        set { _opponentSearchState = value; }
    }

    /// <summary>
    /// Static so it outlives leaving and re-entering this mode; a non-null value together with
    /// non-null searchedData lets CheckBackup rebuild the opponent, and ResetBackup clears it once
    /// a match starts.
    /// </summary>
    private static List<SearchUserProfile> cachedUserProfile = null;

    public delegate void OpponentSearchStateChangedEvent(OpponentSearchState state, bool isAutoStart);
    /// <summary>
    /// Called by SetState with the new state and AutoStartMatch; null means nobody is listening.
    /// </summary>
    private OpponentSearchStateChangedEvent _stateChangedEvent = null;
    public OpponentSearchStateChangedEvent stateChangedEvent
    {
        get { return _stateChangedEvent; }
        set { _stateChangedEvent = value; }
    }

    private CharacterSilhouette enemySilhouette;

    /// <summary>
    /// Seconds to wait before the next server request; it starts at zero, grows with each search up
    /// to the configured maximum, and drops back to zero in Initialization and at the end of
    /// DelayedSearch.
    /// </summary>
    private float searchDelay = 0.0f;
    /// <summary>
    /// Type of the latest search, kept so AutoStartMatch can report it with each state change.
    /// </summary>
    private OpponentSearchType searchType = OpponentSearchType.Invalid;

    /// <summary>
    /// Handle to the pending DelayedSearch; a new search stops it before starting its own.
    /// </summary>
    Coroutine searchCoroutine = null;

    ///--------------------------------------------------------------------------------------------------------
    public PlayerSearchMode()
        : base(GameType.LeaguePlayerSearch)
    {
    }

    private bool AutoStartMatch
    {
        // Only a blind search reports true, telling listeners to start the match without further
        // input.
        get { return (searchType == OpponentSearchType.Blind); }
    }

    /// <summary>
    /// Set when a start request is sent and cleared only when it fails; while true, new searches
    /// and new start requests are refused.
    /// </summary>
    public bool isRequestGameStart { get; set; }

    private void Start()
    {
        // Sets the field directly, so no listener is notified.
        _opponentSearchState = OpponentSearchState.Invalid;
    }

    ///--------------------------------------------------------------------------------------------------------
    public override bool isShowEnemy
    {
        get
        {
            return true;
        }
    }

    ///--------------------------------------------------------------------------------------------------------
    public override bool pausable
    {
        get
        {
            return true;
        }
    }

    ///--------------------------------------------------------------------------------------------------------
    public override void OnEnterMode()
    {
        base.OnEnterMode();

        Initialization();

        UIPanelManager.instance.RefreshCurPanel();
        // The match type is set to League on every entry to this screen.
        GameManager.instance.SetMatchType( Marlboro.MatchRound.MatchType.League );

        isRequestGameStart = false;
    }

    public void CheckBackup()
    {
        // Rebuilds the previous opponent only when both the cache and searchedData exist;
        // otherwise the cache is cleared so a stale profile is not used later.
        if (cachedUserProfile != null && GameManager.instance.searchedData != null)
            RecoveryBackup();
        else
        {
            ResetBackup();
        }
    }

    ///--------------------------------------------------------------------------------------------------------
    public override void OnLeaveMode()
    {
        // Idle coroutines are stopped and both boxers return to default idle before the pending
        // search is cancelled and the base leave runs.
        ResetWaitMotion();
        ApplyDefaultIdle();

        // 미완료된 비동기 함수 종료
        SearchCancel();

        base.OnLeaveMode();
    }

    ///--------------------------------------------------------------------------------------------------------
    protected void InitEnemyData()
    {
        // Prepares the enemy for the empty state: costumes from ApplyConanCostumes, no skills, a
        // stance, then the silhouette material, so only a shape shows until a search result is
        // applied.
        GameItemManager.ApplyConanCostumes(GameManager.enemy);
        GameManager.enemy.skillSystem.RemoveAll();

        GameManager.enemy.ApplyStance();

        enemySilhouette = new CharacterSilhouette(GameManager.enemy, GameItemManager.SilhouetteMaterial);
        enemySilhouette.SetMaterialChange();
    }

    ///--------------------------------------------------------------------------------------------------------
    public override string GetBackgroundName(GameSceneData scene)
    {
        // The tier background is used only for the league search scene and only when tier data
        // exists; any other case falls back to the base choice.
        Marlboro.MatchRound.TierData tierData = TimeBox.GetTierData();
		string gameMode = GameType.LeaguePlayerSearch.ToString();
		if (tierData != null && scene.gameMode == gameMode)
            return tierData.BackGround;

        return base.GetBackgroundName(scene);
    }

    ///------------------------------------------------------------------------------------
    private void SetEnemyMaterialColor(Color color)
    {
        // Tints every material on the root renderer, then the material of each renderer found by
        // GetComponentsInChildren, which also includes the root itself.
        foreach (Material material in GameManager.enemy.GetComponent<Renderer>().materials)
            material.color = color;

        Renderer[] renderers = GameManager.enemy.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
            renderer.material.color = color;
    }

    ///------------------------------------------------------------------------------------
    #region Process
    protected void CheckResult(MaldivesResult result)
    {
        // Callback for a pending protection check; success starts a normal, non-blind fight.
        if (result.isSuccess)
        {
            //매치 시작
            StartFight(false);
        }
        else
        {
            UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode);
        }
    }

    protected void OnFight()
    {
        //매치가 가능한 상태이면
        //게임 시작
        //매치가 불가능한 상태이면 다시 뉴비 보호등에 대한 확인을 진행
        if (MatchService.CheckProtected(CheckResult))
            return;

        // Reached when no protection check is pending; CheckResult covers the deferred path.
        StartFight(false);
    }

    /// <summary>
    /// Blind matches skip the protection check entirely; the fight starts once the break call
    /// answers, whatever its result.
    /// </summary>
    private void OnStartBlindMatch()
    {
        //강제 뉴비 보호 무시
        MatchService.BreakAllProtect((result) => { StartFight(true); });
    }

    private void StartFight(bool isBlindMatch = false)
    {
        //어쩔 수 없는 중복 실행. transition 간 중첩.
        if (UIPanelManager.instance.isBringing)
            return;

        // A request already sent is not repeated; the flag is cleared again only in the failure
        // branch below.
        if (isRequestGameStart)
            return;
        isRequestGameStart = true;

        MatchService.StartGame((MaldivesResult result, Marlboro.DivisionLeague.DivisionRankingItem leaderScore, int superrichStaffMissionId) =>
        {
            if (result.isSuccess)
            {
                // Server-side search list data is cleared once the match is confirmed.
                MatchService.ResetSearchUserListData();

                // Any value other than int.MinValue means a mission popup comes first, and the
                // blind-match log, cache reset and scene change wait for that popup to close.
                if (superrichStaffMissionId != int.MinValue)
                {
                    UIPopupActivity.OnClickAction onClose = () =>
                    {
                        if (isBlindMatch)
                            LogManager.instance.UserAction(LogBase.ActionName.BLINDMATCH_PLAY_SUCCESS);

                        ResetBackup();
                        ChangeGameMode();
                    };

                    UIPopupUtil.ShowSuperrichMissionPopup(superrichStaffMissionId, onClose);
                    // Returning keeps the scene change to the popup's close action alone, so it
                    // never runs twice.
                    return;
                }

                // With no mission id, the mission state is reset before the scene changes.
                SuperrichMissionManager.instance.ResetMission();

                if (isBlindMatch)
                    LogManager.instance.UserAction(LogBase.ActionName.BLINDMATCH_PLAY_SUCCESS);

                // A lucky mission that came with the start is told first; its Start goes on to the fight.
                if (MatchService.GetUnexpectedMissionStatus() != null)
                {
                    Intent it = new Intent();
                    it["ON_GAME_START"] = (UIPopupActivity.OnClickAction)(() => { ResetBackup(); ChangeGameMode(); });
                    UIPopupUtil.ShowPopup("UnexpectedMissionPopup", it);
                    return;
                }

                // Clearing the profile cache means a later CheckBackup will not rebuild this
                // opponent.
                ResetBackup();
                ChangeGameMode();
            }
            else
            {
                // Server-tagged errors get specific reactions by code; any other tag gets the
                // generic failure popup.
                if (result.errorTag == MaldivesResult.ErrorTag.SERVER)
                {
                    ExceptionCodes errorCode = (ExceptionCodes)result.errorCode;
                    switch (errorCode)
                    {
                        case ExceptionCodes.WORLD_MATCH_ALREADY_CANCELLED:
                            // The toast key is built from the numeric code: code n gives the key
                            // Server_ErrorCode_n.
                            string toastKey = string.Format("Server_ErrorCode_{0}", (int)errorCode);
                            UIManager.instance.ShowToast(toastKey);
                            break;
                        case ExceptionCodes.LEAGUE_MATCH_RETRY:
                            MonoSingleton<DivisionLeagueManager>.instance.ShowWeekChangePopup();
                            break;
                        default:
                            UIPopupShortcut.CreateServerRequestFailed(result);
                            break;
                    }
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }

                if (isBlindMatch)
                    LogManager.instance.UserAction(LogBase.ActionName.BLINDMATCH_PLAY_FAIL);

                // Cleared only on failure, so the player can retry the start.
                isRequestGameStart = false;
            }
        });
    }

    ///------------------------------------------------------------------------------------
    protected void ChangeGameMode()
    {
        //사운드 재생
        AudioController.Stop("BGM_Main");
        AudioController.Play("Referee_Fight");

        // Loads the league fight scene rather than switching mode within the current scene.
        GameManager.instance.Goto(GameSceneType.LeagueFightMode);
    }
    #endregion

    ///------------------------------------------------------------------------------------
    #region UIRelated
    public override void Initialization()
    {
        base.Initialization();

        // With the delay and search type reset, the first search after entering fires without
        // waiting, and AutoStartMatch reports false.
        searchDelay = 0.0f;
        searchType = OpponentSearchType.Invalid;
        isRequestGameStart = false;

        //씬 진입 후 약간의 딜레이 후 부터 따르도록 함
        GameManager.instance.gameCamera.isFollowing = false;
        // The player's idle starts right after the stance; the enemy's idle starts inside
        // RefreshSearchState once the enemy's look is decided.
        GameManager.player.ApplyStance();

        ApplyWaitMotion(BoxerTargetType.PC);

        //다른쪽으로 갔다가 다시 탐색으로 돌아온 경우, 보여지던 상대의 데이터로 표시한다
        RefreshSearchState();
    }

    ///------------------------------------------------------------------------------------
    protected void RefreshSearchState()
    {
        // A kept searchedData shows the previous opponent again and moves straight to SearchEnd;
        // otherwise the enemy is reset to a silhouette and the state is PlayerStateInit.
        if (GameManager.instance.searchedData != null)
        {
            ApplyEnemyData(GameManager.instance.searchedData);
            SetState(OpponentSearchState.SearchEnd);
        }
        else
        {
            InitEnemyData();
            SetState(OpponentSearchState.PlayerStateInit);
        }

        // Restarting the enemy idle here makes it begin from the new state instead of finishing a
        // wait started in the old one.
        ApplyWaitMotion(BoxerTargetType.NPC);
    }

    ///------------------------------------------------------------------------------------
    protected void SetState(OpponentSearchState state)
    {
        // The field is assigned before the event fires, so listeners reading opponentSearchState
        // see the new value.
        _opponentSearchState = state;

        if (_stateChangedEvent != null)
            _stateChangedEvent(_opponentSearchState, AutoStartMatch);
    }

    ///------------------------------------------------------------------------------------
    protected void ApplyEnemyData(PcCharacterData enemyPcData)
    {
        // Without an enemy character, nothing is shown or selected.
        if (GameManager.enemy == null)
            return;

        if (GameManager.enemy != null)
            GameManager.enemy.cachedGameObject.SetActive(true);

        Npc.instance.SelectNpc(enemyPcData);
    }
    #endregion

    ///------------------------------------------------------------------------------------
    #region Search Event
    public bool CanSearchNow()
    {
        // Searching is allowed only while no start request is pending and no search is already
        // underway.
        return isRequestGameStart == false && opponentSearchState != OpponentSearchState.SearchStart;
    }
    #endregion

    ///------------------------------------------------------------------------------------
    #region Wait Control
    protected override void ApplyWaitMotion(BoxerTargetType target)
    {
        // The target's current wait motion is reset before a new coroutine is started for it.
        ResetWaitMotion(target);

        float duration = MonoSingleton<Constants>.instance._ExhibitionIdleDuration;

        // The mask test starts the player coroutine when target is PC and the enemy coroutine when
        // target is NPC, each only if that character exists.
        if (GameManager.player != null && (target & BoxerTargetType.PC) == target)
            playerCoroutine = StartCoroutine(SetWaitMotionPlayer(GameManager.player, duration));

        if (GameManager.enemy != null && (target & BoxerTargetType.NPC) == target)
            enemyCoroutine = StartCoroutine(SetWaitMotionEnemy(GameManager.enemy, duration));
    }

    private IEnumerator SetWaitMotionPlayer(Character target, float idle_duration)
    {
        while (true)
        {
            // Range(0, 100) returns 0 to 99, so 51 to 99 choose a gesture: 49 of 100 rolls.
            bool randomGesture = (UnityEngine.Random.Range(0, 100) > 50 ? true : false);

            // The default idle is reapplied only when no gesture was rolled and another animation
            // is playing; if the default is already playing, a gesture is played even on a
            // non-gesture roll.
            if (!randomGesture && !target.curAnimName.Equals(target.defaultIdleAnimName))
                target.Idle(target.defaultIdleAnimName);
            else
                target.Idle(GetRandomGesture(target));

            // A gesture waits for its own clip length; the default idle waits idle_duration.
            yield return new WaitForSeconds(randomGesture ? GetCurrentAnimLength(target) : idle_duration);
        }
    }

    private IEnumerator SetWaitMotionEnemy(Character target, float idle_duration)
    {
        // Never cleared, so the loop ends only when the coroutine is stopped from outside.
        bool progressAnim = true;

        while (progressAnim)
        {
            switch (opponentSearchState)
            {
                case OpponentSearchState.Invalid:
                case OpponentSearchState.PlayerStateInit:
                case OpponentSearchState.SearchStart:
                case OpponentSearchState.SearchFailed:
                    // Before an opponent is shown, the enemy plays Idle_Start, restarting it only
                    // when another animation is playing, and the state is rechecked after one
                    // clip.
                    if (!target.curAnimName.Equals("Idle_Start"))
                        target.Idle("Idle_Start");
                    yield return new WaitForSeconds(GetCurrentAnimLength(target));
                    break;
                case OpponentSearchState.SearchEnd:
                case OpponentSearchState.Revenge:
                    // Starts with the default idle, then alternates default idle and a random
                    // gesture for as long as the state stays SearchEnd or Revenge; leaving those
                    // states returns to the outer switch.
                    bool randomGesture = false;
                    target.Idle(randomGesture ? GetRandomGesture(target) : target.defaultIdleAnimName);
                    yield return new WaitForSeconds(randomGesture ? GetCurrentAnimLength(target) : idle_duration);
                    randomGesture = !randomGesture;

                    while (opponentSearchState == OpponentSearchState.SearchEnd || opponentSearchState == OpponentSearchState.Revenge)
                    {
                        target.Idle(randomGesture ? GetRandomGesture(target) : target.defaultIdleAnimName);
                        yield return new WaitForSeconds(randomGesture ? GetCurrentAnimLength(target) : idle_duration);
                        randomGesture = !randomGesture;
                    }
                    break;
            }
        }
    }

    ///------------------------------------------------------------------------------------
    #endregion

    #region Search
    ///-------------------------------------------------------------------------------------------
    public void Search()
    {
        SearchOpponent(OpponentSearchType.Default);
    }

    ///-------------------------------------------------------------------------------------------
    public void BlindSearch()
    {
        SearchOpponent(OpponentSearchType.Blind);
    }

    ///-------------------------------------------------------------------------------------------
    public void FreeSearch()
    {
        SearchOpponent(OpponentSearchType.Free);
    }

    private void SearchOpponent( OpponentSearchType searchType )
    {
        // No new search is started once a start request has been sent.
        if( isRequestGameStart == true )
            return;

        try
        {
            // With searchedData cleared first, RefreshSearchState turns the enemy into a
            // silhouette and passes through PlayerStateInit before SearchStart is set.
            GameManager.instance.searchedData = null;
            this.searchType = searchType;

            RefreshSearchState();

            SetState( OpponentSearchState.SearchStart );

            // The earlier coroutine's pending wait and request are dropped, but searchDelay keeps
            // the value that coroutine grew it to.
            if( searchCoroutine != null )
                StopCoroutine( searchCoroutine );

            searchCoroutine = StartCoroutine( DelayedSearch( searchType ) );
        }
        catch( System.Exception )
        {
            // Any exception while setting up the search leaves the state at SearchFailed.
            SetState( OpponentSearchState.SearchFailed );
        }
    }

    private IEnumerator DelayedSearch(OpponentSearchType searchType)
    {
        // If the delta were 1 and the maximum 3, back-to-back searches would wait 0, 1, 2, 3, then
        // 3 seconds; the delay only returns to zero when a coroutine reaches its end.
        yield return new WaitForSeconds(searchDelay);

        searchDelay += Constants.instance.leagueSearchDelayDelta;
        searchDelay = Mathf.Min(searchDelay, Constants.instance.leagueSearchDelayMax);

        try
        {
            MatchService.RequestMatchPlayer(searchType, OnUserSearchResult);
        }
        catch (Exception)
        {
            // Only an exception thrown while sending the request is caught here; server failures
            // arrive later through OnUserSearchResult.
            SetState(OpponentSearchState.SearchFailed);
        }

        // Waiting the full maximum before the reset means only searches started within that window
        // keep the grown delay.
        yield return new WaitForSeconds(Constants.instance.leagueSearchDelayMax);

        searchDelay = 0.0f;
        searchCoroutine = null;
    }

    #endregion

    ///-------------------------------------------------------------------------------------------
    public void SearchCancel()
    {
        MatchService.SearchCancel();
    }

    ///-------------------------------------------------------------------------------------------
    public static void ResetBackup()
    {
        cachedUserProfile = null;
    }

    ///-------------------------------------------------------------------------------------------
    private void RecoveryBackup()
    {
        // Rebuilds the last opponent from searchedData; the cached profile list is only checked
        // for presence.
        BuildOpponentData();
    }

    ///-------------------------------------------------------------------------------------------
    private void BuildOpponentData()
    {
        PcCharacterData enemyPcData = GameManager.instance.searchedData;
        SkillSystem skillSystem = GameManager.enemy.skillSystem;

        // There is no null check here, so the enemy and its skill system must exist.
        skillSystem.RemoveAll();

        for (int i = 0; i < enemyPcData.skills.Count; ++i)
            skillSystem.AddSkill(SkillGroup.Default, enemyPcData.skills[i]);

        enemyPcData.RefreshEquipData(GameManager.enemy);

        // The enemy is shown and selected only after its skills and equipment are in place.
        ApplyEnemyData(GameManager.instance.searchedData);

        SetState(OpponentSearchState.SearchEnd);
    }

    ///-------------------------------------------------------------------------------------------
    #region Search Callback
    protected void OnUserSearchResult( MaldivesResult result, PcCharacterData searched, List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_skill_slot, List<SearchUserProfile> userProfile )
    {
        if( result.isSuccess == true )
        {
            // Opponent and profile list are stored before building, so a later return to this
            // screen can rebuild the same opponent.
            GameManager.instance.searchedData = searched;
            cachedUserProfile = userProfile;
            BuildOpponentData();            
        }
        else
        {
            // SearchFailed is announced first; the code check below may then move straight back to
            // PlayerStateInit with no popup.
            SetState( OpponentSearchState.SearchFailed );

            if( result.errorCode == 30100 )
            {
                // 30100 현재 리그 트로피로 진입할 수 없는 리그
                SetState( OpponentSearchState.PlayerStateInit );
                return;
            }

            // After the popup closes, a fatal error restarts the client controller; any other
            // error returns the screen to PlayerStateInit for another search.
            UIPopupShortcut.CreateServerRequestFailed( result, () =>
            {
                if (result.errorLevel == MaldivesResult.ErrorLevel.FATAL)
                {
                    MaldivesUnityController.Instance.Restart();
                }
                else
                {
                    SetState(OpponentSearchState.PlayerStateInit);
                }
            } );
        }
    }

    ///-------------------------------------------------------------------------------------------
    #endregion
}

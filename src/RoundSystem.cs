/*
 * Drives one match's rounds through RoundState: PlayerReady, RoundCountNotify and RoundFightNotify
 * each show their round effect, then comes Rounding, with RoundPaused for knockdowns and pauses,
 * and finally RoundEnd. Each step method checks the current state and returns false or does
 * nothing when called out of order, so callers must follow that sequence. RoundEnd hands over to
 * the game result on the last round and to the break otherwise. UpdateRoundTime ends a running
 * round when its time reaches zero, and GameManager's currentRoundCount rises only in RoundStart,
 * so it counts started rounds.
 */
#pragma warning disable
using UnityEngine;
using System;

/// <summary>
/// 라운드 시스템
/// </summary>

public class RoundSystem : GameTimeComponent, MatchEventHandler
{
    protected RoundState _roundState;

    protected GameObject _parentObj;

    protected GameObject _instEffect;

    public RoundSystem(GameManager parent)
        : base(parent)
    { }

    public RoundState roundState
    {
        get { return _roundState; }
        private set { _roundState = value; }
    }

    /// <summary>
    /// The PanelRoot-tagged object is looked up on first use and cached; while none exists, each
    /// access searches again and returns null.
    /// </summary>
    protected Transform parentTransform
    {
        get
        {
            if (_parentObj == null)
            {
                _parentObj = GameObject.FindGameObjectWithTag("PanelRoot");
            }
            return (_parentObj != null) ? _parentObj.transform : null;
        }
    }

    public override void UpdateRoundTime()
    {
        // Nothing is checked while the game is paused, during a replay or outside Rounding; the
        // round is ended through GameManager only when leftRoundTime is exactly zero.
        if (GameManager.paused)
            return;

        if (MonoSingleton<ReplayManager>.instance.replaying)
            return;

        bool isRounding = roundState.Equals(RoundState.Rounding);
        if (!isRounding)
            return;

        if (GameTime.leftRoundTime == 0)
        {
            MonoSingleton<GameManager>.instance.RoundEnd();         //라운드 종료
            return;
        }
    }

    /// <summary>
    /// 라운딩 시간 초기화
    /// </summary>
    public override void Reset()
    {
        // Back to Invalid with the round clock reset. The pause flag is cleared directly, without
        // the input switch that the Paused setter applies.
        _roundState = RoundState.Invalid;

        GameTime.Reset();

        _isPaused = false;
    }

    public bool IsRoundPossible()
    {
        // The round limit defaults to 3 and comes from Constants when present. Another round is
        // allowed only while fewer rounds have started, so with a limit of 3 and 3 rounds started
        // it returns false.
        int maxRound = 3;

        if (MonoSingleton<Constants>.instance != null)
        {
            maxRound = MonoSingleton<Constants>.instance.roundCount;
        }
        
        if (maxRound <= MonoSingleton<GameManager>.instance.currentRoundCount)
            return false;

        return true;
    }

    public bool IsLastRound()
    {
        // A photo match treats every round as the last; otherwise the last round is the one where
        // the started count equals the limit, such as 3 of 3.
        if (MonoSingleton<GameManager>.instance.isPhotoMatch)
            return true;

        int maxRound = 3;

        if (MonoSingleton<Constants>.instance != null)
        {
            maxRound = MonoSingleton<Constants>.instance.roundCount;
        }

        return MonoSingleton<GameManager>.instance.currentRoundCount == maxRound;
    }

    public bool CheckState(RoundState state)
    {
        return (roundState.Equals(state));
    }

    /// <summary>
    /// 플레이어 준비
    /// </summary>
    public bool PlayerReady()
    {
        // Refused while a round is running; otherwise makes sure RoundPanel is on screen and puts
        // both fighters in idle at their start positions.
        if (CheckState(RoundState.Rounding))
            return false;

        roundState = RoundState.PlayerReady;

        if (MonoSingleton<UIPanelManager>.instance && !MonoSingleton<UIPanelManager>.instance.IsPanelActive("RoundPanel"))
        {
            MonoSingleton<UIPanelManager>.instance.BringInPanel("RoundPanel", null, false);
        }

        GameManager.player.Idle();
        GameManager.enemy.Idle();
        MonoSingleton<GameManager>.instance.ResetPosition();

        return true;
    }

    /// <summary>
    /// Goes straight to Rounding without the count or fight notices and without raising the round
    /// count. It then marks the clock as infinite and sets up both fighters' skill abilities from
    /// their VIP options.
    /// </summary>
    public bool InfiniteModeStart()
    {
        if (MonoSingleton<UIPanelManager>.instance && !MonoSingleton<UIPanelManager>.instance.IsPanelActive("RoundPanel"))
        {
            MonoSingleton<UIPanelManager>.instance.BringInPanel("RoundPanel", null, false);
        }

        GameManager.player.Idle();
        GameManager.enemy.Idle();
        MonoSingleton<GameManager>.instance.ResetPosition();

        RoundStartInit();

        roundState = RoundState.Rounding;

        ShowRoundButtons(true, false);

        AiManager.OnRoundStart();

        SoundManager.OnRoundStart();

        GameTime.Reset();

        GameTime.isInfiniteTime = true;

        GameManager.player.InitSkillAbility(MonoSingleton<VipManager>.instance.GetVipOption(true), GameManager.player);
        GameManager.enemy.InitSkillAbility(MonoSingleton<VipManager>.instance.GetVipOption(false), GameManager.enemy);

        MonoSingleton<InputManager>.instance.isMultiTouchEnabled = true;
        
        return true;
    }

    public void ShowRoundButtons(bool show, bool force = false)
    {
        // Does nothing without a RoundPanel that carries UIRoundPanel.
        var ui = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel");
        if (ui == null)
            return;

        var roundPanel = ui.GetComponent<UIRoundPanel>();
        if (roundPanel == null)
            return;

        // force sets the flag as given and skips both the mode check and the mega punch update.
        if (force)
        {
            roundPanel.isShowRoundButtons = show;
            return;
        }
        
        if (MonoSingleton<GameManager>.available)
        {
            // Outside the tutorial fight mode the flag follows show, and showing also tells the
            // panel whether the player can use the mega punch. In tutorial mode the panel's
            // tutorial UI is applied instead, whatever show is.
            if (MonoSingleton<GameManager>.instance.curGameMode.ModeId != GameType.TutorialFightMode)
            {
                roundPanel.isShowRoundButtons = show;

                if (show)
                {
                    bool enable = GameManager.player.canUseMegaPunch;
                    roundPanel.SendMessage("OnMegaPunchButtonEnable", enable);
                }
            }
            else
            {
                // 현재 타이틀/라운드팬널을 대신 InGameTutorialPopup 에서
                // 보여주는 것으로 대체 한다
                // 그 팝업이 있으면 보여주고 override 해준다
                roundPanel.ApplyInGameTutorialUI();
            }
        }
    }

    public bool RoundCountNotify()
    {
        // Only from PlayerReady and while another round is possible; the panel is refreshed for
        // the new round and the round title effect is shown.
        if (roundState.Equals(RoundState.PlayerReady) && IsRoundPossible())
        {
            roundState = RoundState.RoundCountNotify;
            var panel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel");
            if (panel != null)
            {
                panel.SendMessage("RefreshNewRound");
            }
            ShowEffect();
            return true;
        }

        return false;
    }

    public bool RoundFightNotify()
    {
        if (roundState.Equals(RoundState.RoundCountNotify))
        {
            // Only from RoundCountNotify; shows the Fight effect.
            roundState = RoundState.RoundFightNotify;
            ShowEffect();
            return true;
        }

        return false;
    }

    public bool RoundStart()
    {
        // From RoundFightNotify the round is set up and the count is raised after RoundStartInit,
        // so that method still sees 0 before the first round. From RoundPaused this call acts as
        // RoundResume.
        if (roundState.Equals(RoundState.RoundFightNotify))
        {
            RoundStartInit();

            roundState = RoundState.Rounding;

            ShowRoundButtons(true);

            MonoSingleton<GameManager>.instance.currentRoundCount++;

            AiManager.OnRoundStart();

            SoundManager.OnRoundStart();

            if (MonoSingleton<SuperrichMissionManager>.instance.isMissionActive)
            {
                MonoSingleton<SuperrichMissionManager>.instance.UpdateRound(MonoSingleton<GameManager>.instance.currentRoundCount);
            }
            
            MonoSingleton<InputManager>.instance.isMultiTouchEnabled = true;
            
            return true;
        }

        if (roundState.Equals(RoundState.RoundPaused))
        {
            return RoundResume();
        }

        return false;
    }
    
    public void RoundStartInit()
    {
        // The clock is set up every round. When the count is 0, this block also resets the clock
        // outside tutorial and photo matches, sets up VIP skill abilities and fills both fighters'
        // HP and DP to their maximum HP.
        GameTime.Init(MonoSingleton<Constants>.instance.roundTime, MonoSingleton<Constants>.instance.playTimePerRound);
        if (MonoSingleton<GameManager>.instance.currentRoundCount == 0)
        {
            if (MonoSingleton<GameManager>.instance.curGameMode.ModeId != GameType.TutorialFightMode 
                && MonoSingleton<GameManager>.instance.isPhotoMatch == false)
                
            {
                GameTime.Reset();                
            }
            //for fixing bug#51174, Init skill vip effect here for round 1.
            GameManager.player.InitSkillAbility(MonoSingleton<VipManager>.instance.GetVipOption(true), GameManager.player);
            GameManager.enemy.InitSkillAbility(MonoSingleton<VipManager>.instance.GetVipOption(false), GameManager.enemy);

            GameManager.player.curDP = GameManager.player.curHP = GameManager.player.maxHP;
            GameManager.enemy.curDP = GameManager.enemy.curHP = GameManager.enemy.maxHP;
        }
    }

    public bool RoundEnd()
    {
        // Once in RoundEnd, a second call returns false and repeats none of the end work,
        // including the result or the break start.
        if (roundState.Equals(RoundState.RoundEnd))
            return false;

        roundState = RoundState.RoundEnd;

        GameTime.ResetRound();

        AiManager.OnRoundEnd();

        SoundManager.OnRoundEnd();

        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnRoundEnd");

        if (TutorialManager.Use)
        {
            MonoSingleton<TutorialManager>.instance.GuideTutorialEnd();
        }
        MonoSingleton<InputManager>.instance.isMultiTouchEnabled = false;
        
        // On the last round the mission gets the player's HP as a rounded-up percentage, so
        // normalizeHP 0.423 gives 43, and the result is shown unless the player is surrendering.
        // Any earlier round goes to the break.
        if (IsLastRound())
        {
            if (MonoSingleton<SuperrichMissionManager>.instance.isMissionActive)
            {
                MonoSingleton<SuperrichMissionManager>.instance.UpdateHPRate(Mathf.CeilToInt(GameManager.player.normalizeHP * 100));
            }

            if (!MonoSingleton<GameManager>.instance.Surrending)
                MonoSingleton<GameManager>.instance.GameResult();
        }
        else
            MonoSingleton<GameManager>.instance.BreakTimeStart();

        return true;
    }

    public void DownEvent()
    {
        // A knockdown pauses a running round. The effect for the current state, Down once paused,
        // is shown unless the intro tutorial is in use, and the round buttons are hidden with
        // force so the tutorial-mode path is skipped.
        if (roundState.Equals(RoundState.Rounding))
        {
            roundState = RoundState.RoundPaused;
        }
        // NOTICE : 27stage/isMegaCrash 관련 버그 수정하다 추가 수정  
        //EndTutorial 에서 RoundResume연출하는 동안 바로 isShowRoundButtons 
        //값을 보내면서 팝업이 enable 되기 때문에 안되게 함
        if (MonoSingleton<IntroTutorialManager>.instance.use == false)
        {
            ShowEffect();            
        }
        ShowRoundButtons(false, true);
        MonoSingleton<InputManager>.instance.isMultiTouchEnabled = true;
    }

    public void Pause()
    {
        // Pause and Resume only switch between Rounding and RoundPaused. Resume also turns
        // character input back on, but unlike RoundResume it shows no effect and does not notify
        // the AI or sound.
        if (roundState != RoundState.Rounding)
            return;

        roundState = RoundState.RoundPaused;
    }

    public void Resume()
    {
        if (roundState != RoundState.RoundPaused)
            return;

        MonoSingleton<InputManager>.instance.IsCharControlInputActivation = true;
        roundState = RoundState.Rounding;
    }

    public void NotifyRoundResume()
    {
        ShowRoundButtons(true);
    }

    public bool RoundResume()
    {
        // Only from RoundPaused. The Fight effect is shown only while round time remains, and
        // state returns to Rounding before ShowEffect runs. Input is then re-enabled, except that
        // during a tutorial character input is turned off again and the tutorial is sent ROUND
        // RESUME.
        if (roundState != RoundState.RoundPaused)
            return false;

        if (GameTime.leftRoundTime > 0f)
        {
            MonoSingleton<UIPanelManager>.instance.ShowRoundEffect("Fight", UIPanelManager.RoundPanelName);
        }

        roundState = RoundState.Rounding;

        ShowEffect();
        ShowRoundButtons(true);
        AiManager.OnRoundResume();

        SoundManager.OnRoundResume();

        MonoSingleton<InputManager>.instance.isMultiTouchEnabled = true;
        MonoSingleton<InputManager>.instance.IsCharControlInputActivation = true;       //멀티 터치 활성화 할 때 터치 켜주도록.

        if (TutorialManager.Use)
        {
            MonoSingleton<InputManager>.instance.IsCharControlInputActivation=false;
            MonoSingleton<TutorialManager>.instance.SendEvent("ROUND RESUME");
        }
        return true;
    }

    public void KoEvent()
    {
        // Stops sequences, clears the system message and notifies the UI before the KO effect;
        // everything after depends on a downed character existing.
        MonoSingleton<SequenceManager>.instance.Stop();         //시퀀스 정지.

        if (UISystemMessage.instance != null)
            UISystemMessage.instance.Write(string.Empty, 0.0f);

        if (Champion.UI.UIManager.available)
            Champion.UI.UIManager.instance.Notify("OnKo");

        ShowKoEffect();

        MonoSingleton<InputManager>.instance.isMultiTouchEnabled = false;
        
        Character downPlayer = MonoSingleton<GameManager>.instance.downPlayer;
        if (downPlayer != null)
        {
            downPlayer.SetRecoveryRollup(false);

            downPlayer.Expression(ExpressionType.Cry, 0f);
        }

        if (downPlayer == null)
            return;

        // A KO in the first round marks the other fighter as a first-round KO winner.
        downPlayer.gameResultAttribute.isKoDown = true;
        if(MonoSingleton<GameManager>.instance.currentRoundCount == 1)
        {
            if (GameManager.IsPlayer(downPlayer))
                GameManager.enemy.gameResultAttribute.is1RoundKoWin = true;
            else
                GameManager.player.gameResultAttribute.is1RoundKoWin = true;
        }

        // Only a KO of the enemy counts as a mission KO win, with the player's HP sent as a
        // rounded-up percentage.
        if (!GameManager.IsPlayer(downPlayer) && MonoSingleton<SuperrichMissionManager>.instance.isMissionActive)
        {
            MonoSingleton<SuperrichMissionManager>.instance.SetIsKOWin(true);
            MonoSingleton<SuperrichMissionManager>.instance.UpdateHPRate(Mathf.CeilToInt(GameManager.player.normalizeHP * 100));
        }
    }

    private void ShowKoEffect() 
    {
        string effectName = "KO";

        // The suffix is added only when the downed fighter is not the player, and Perfect takes
        // precedence over Clean, giving KO, KO_Perfect or KO_Clean.
        if(GameManager.IsPlayer(MonoSingleton<GameManager>.instance.downPlayer) == false)
        {
            if (MonoSingleton<GameManager>.instance.isPerfect)
                effectName += "_Perfect";
            else if (MonoSingleton<GameManager>.instance.isCleanKO)
                effectName += "_Clean";
        }

        MonoSingleton<UIPanelManager>.instance.ShowRoundEffect(string.Format("{0}",effectName), UIPanelManager.RoundPanelName);
    }

    protected void ShowEffect()
    {
        // The trigger comes from the state. RoundTitle_ carries the upcoming round number, because
        // the count rises only in RoundStart, so before the first round it is RoundTitle_1. The
        // other triggers are Fight and Down, and null for other states. The resulting object is
        // passed to the intro tutorial when present.
        string trigger = null;
        switch (roundState)
        {
            case RoundState.PlayerReady:
                break;
            case RoundState.RoundCountNotify:
                trigger = string.Format("RoundTitle_{0}", MonoSingleton<GameManager>.instance.currentRoundCount + 1);
                break;
            case RoundState.RoundEnd:
                break;
            case RoundState.RoundFightNotify:
                trigger = "Fight";
                break;
            case RoundState.RoundPaused:
                trigger = "Down";
                break;
        }

        GameObject effectObj = MonoSingleton<UIPanelManager>.instance.ShowRoundEffect(trigger, UIPanelManager.RoundPanelName);

        if(MonoSingleton<IntroTutorialManager>.instance != null)
        {
            MonoSingleton<IntroTutorialManager>.instance.SetFightEffect(effectObj);            
        }
    }

    public void OnStartGame(Marlboro.MatchRound.MatchType matchType)
    {
    }

    public void OnEndGame()
    {
        // Ending the game marks the round ended, so a later RoundEnd call returns false.
        roundState = RoundState.RoundEnd;
    }
}

/*
 * Plays back a recorded fight instead of a live one. On entry, each boxer's attack results are
 * rerouted to the replay handler and both fighters are rebuilt from the recorded match profiles.
 * Both AI agents and player input are turned off, so the boxers act only through ReplayManager.
 * ReplayManager is told when the game starts, when break time starts and when the result arrives.
 * On exit, the time scale, the replay UI and both boxers are put back to idle.
 */
using UnityEngine;
using System.Collections;
using Marlboro.Xml;
using Marlboro.StringTable;
using Champion.UI;

public class ReplayFightMode : FightMode
{
    /// <summary>
    /// Static flag that is cleared every time the mode is entered.
    /// </summary>
    public static bool bForceQuit = false;

    public ReplayFightMode() : base(GameType.ReplayFightMode) { }

    public override bool pausable { get { return true; } }
    
    public override Marlboro.MatchRound.MatchType matchType { get { return Marlboro.MatchRound.MatchType.REPLAY; } }

    protected override bool CheckAutoMode()
    {
        return false;
    }

    /// <summary>
    /// A replay writes no enemy result data, because the fight has already been scored.
    /// </summary>
    protected override void WriteGameResultEnemyData()
    {
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        bForceQuit = false;
        // Removing ProcAttackResult first means hits are handled by ProcReplayResult instead of by
        // the normal live-fight scoring. Removing a delegate that is not subscribed does nothing,
        // so the removal is harmless if it was never attached.
        foreach (var b in GameManager.boxers)
        {
            b.onAttackResult -= MonoSingleton<GameManager>.instance.ProcAttackResult;
            b.onAttackResult += MonoSingleton<GameManager>.instance.ProcReplayResult;
        }

        ReplayService.InitCharacter(GameManager.player, ReplayService.matchPlayerProfile);
        ReplayService.InitCharacter(GameManager.enemy, ReplayService.matchTargetProfile);
    }

    public override void OnLeaveMode()
    {
        ApplyDefaultIdle();
        // Restores the default scale, because SetGameSpeedBoost may have left playback running at
        // a changed speed.
        TimeEx.gameSpeedBoostScale = TimeEx.DefaultTimeScale;
        UIRoundPanel roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
        if (roundPanel != null)
        {
            roundPanel.HideToolTip();
            roundPanel.SwitchReplayUI(false);
        }

        MonoSingleton<ReplayManager>.instance.OnEndReplay();
        // Clears a shared static flag, so a mega punch interrupted by leaving does not block hits
        // in the next mode.
        MegaPunchHandler.isProcessingHit = false;
        ResetCharacter(GameManager.player);
        ResetCharacter(GameManager.enemy);
        base.OnLeaveMode();
    }

    protected override void AttachListeners(bool attach)
    {
        foreach (var boxer in GameManager.boxers)
        {
            if (attach)
                boxer.onAttackResult += MonoSingleton<GameManager>.instance.ProcReplayResult;
            else
                boxer.onAttackResult -= MonoSingleton<GameManager>.instance.ProcReplayResult;
        }
    }

    /// <summary>
    /// Four cases decide what Back does. If the rounds are over and the replay has reached its end,
    /// the replay is force quit and the scene goes back. If the rounds are over but the end has not
    /// been reached, a "not now" toast is shown and the press is consumed. Between rounds while not
    /// paused, the same toast is shown. Otherwise, while rounding or paused, the replay is force
    /// quit and the scene goes back. At the replay's end a popup's pause (its resume count) holds none of this.
    /// </summary>
    public override bool Back()
    {
        bool pausedAtEnd = GameManager.paused && MonoSingleton<ReplayManager>.instance.isEndGame;
        if (!pausedAtEnd && IsBackButtonDisabled())
            return false;

        if (GameManager.roundEnd &&
            MonoSingleton<ReplayManager>.instance.isEndGame)
        {
            MonoSingleton<GameManager>.instance.ForceQuitReplay();
        }
        else if (GameManager.roundEnd &&
            !MonoSingleton<ReplayManager>.instance.isEndGame)
        {
            string feedbackString = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>,
                StringContainer, StringTable>.Instance.GetItem("FeedbackToast_NotNow");
            Toast toast = Toast.Create(feedbackString);
            toast.Show();
            return true;
        }
        else if (!GameManager.roundEnd && !GameManager.rounding && !GameManager.roundPaused)
        {
            string feedbackString = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>,
                StringContainer, StringTable>.Instance.GetItem("FeedbackToast_NotNow");
            Toast toast = Toast.Create(feedbackString);
            toast.Show();
            return true;
        }
        else
        {
            MonoSingleton<GameManager>.instance.ForceQuitReplay();
        }
        return MonoSingleton<GameManager>.instance.sceneManager.Back();
    }

    protected override void StartGame()
    {
        // ReplayManager must start the replay before the round FSM receives "roundStart".
        MonoSingleton<ReplayManager>.instance.OnStartReplay(matchType);
        StartCoroutine("OnReplayStart");
        ApplyAi();
        if (MonoSingleton<EventDelegateManager>.available)
		{
			MonoSingleton<EventDelegateManager>.instance.Execute<RoundEventHandler>(EventExecuteID.GameStart, null, (x, y) => x.OnStartGame(matchType) );
		}
    }

    /// <summary>
    /// Waits one second and then sends the PlayMaker event that starts the first round.
    /// </summary>
    private IEnumerator OnReplayStart()
    {
        yield return new WaitForSeconds(1);
        fsm.SendEvent("roundStart");
    }

    protected override void OnRoundStart()
    {
        // If the round system refuses to start a round, none of the round-start work below runs.
        if (!MonoSingleton<GameManager>.instance.roundSystem.RoundStart())
            return;

        if (MonoSingleton<EventDelegateManager>.available)
		{
			MonoSingleton<EventDelegateManager>.instance.Execute<RoundEventHandler>(EventExecuteID.RoundStart, null, (x, y) => x.OnRoundStart() );
		}

        UIRoundPanel _roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
        if (_roundPanel != null)
        {
            _roundPanel.ApplyInGameReplayUI();
        }

        // Turns off touch control and skills for both boxers, so only the replay moves them.
        MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
        SkillActive(false);
    }

    protected override void OnRounding()
    {
        SoundManager.OnRounding();
    }

    protected override void OnBreakTimeStart()
    {
        base.OnBreakTimeStart();

        if (MonoSingleton<ReplayManager>.available)
            MonoSingleton<ReplayManager>.instance.OnSyncBreakTime();
    }

    protected override void OnRoundEnd()
    {
        base.OnRoundEnd();
        // Only the last round's end syncs the result. OnEndGame syncs it as well, for games that
        // end early.
        if (MonoSingleton<GameManager>.instance.roundSystem.IsLastRound())
        {
            MonoSingleton<ReplayManager>.instance.OnSyncGameResult();
        }
    }

    protected override void OnEndGame()
    {
        base.OnEndGame();
        if (MonoSingleton<ReplayManager>.available)
            MonoSingleton<ReplayManager>.instance.OnSyncGameResult();
    }

    /// <summary>
    /// Each press moves to the next entry of the replay speed table and wraps at its end. With a
    /// table of length 3, the index goes 0→1→2→0. The scale is then taken from
    /// ReplayManager.GetGameSpeed.
    /// </summary>
    public override void SetGameSpeedBoost(bool enable)
    {
        base.SetGameSpeedBoost(enable);

        if (MonoSingleton<ReplayManager>.instance.currentAccessTime >= MonoSingleton<Constants>.instance._replayGameSpeed.Length - 1)
            MonoSingleton<ReplayManager>.instance.currentAccessTime = 0;
        else
            MonoSingleton<ReplayManager>.instance.currentAccessTime++;

        TimeEx.gameSpeedBoostScale = MonoSingleton<ReplayManager>.instance.GetGameSpeed();
    }

    /// <summary>
    /// Sends no request to the server. It marks the replay as ended and switches on the replay UI,
    /// and that ended state is what lets Back force quit. Nothing is set if the round panel is not
    /// found.
    /// </summary>
    protected override void RequestGameResult()
    {
        UIRoundPanel roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel(UIPanelManager.RoundPanelName) as UIRoundPanel;
        if (roundPanel != null)
        {
            MonoSingleton<ReplayManager>.instance.isEndGame = true;
            roundPanel.SwitchReplayUI(true);
        }
    }

    IEnumerator SendGameResult()
    {
        yield return new WaitForSeconds(2);

        MonoSingleton<GameManager>.instance.PrepareGameResult(ModeId);
    }

    /// <summary>
    /// Disables both AI agents so that neither boxer acts on its own.
    /// </summary>
    protected override void ApplyAi()
    {
        foreach (var boxer in GameManager.boxers)
            MonoSingleton<AiManager>.instance.DisableAgent(boxer);
    }
    private void SkillActive(bool skillActive)
    {
        GameManager.player.isSkillActive = skillActive;
        GameManager.enemy.isSkillActive = skillActive;
    }

    /// <summary>
    /// Returns a boxer to idle and puts it to sleep, so no groggy or attack state carries into the
    /// next mode. A null character is skipped.
    /// </summary>
    private void ResetCharacter(Character character)
    {
        if (character == null)
            return;

        character.GroggyStop();
        character.ResetAttackState();
        character.Idle();
        character.SleepBoxer(true);
    }
}

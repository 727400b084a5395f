/*
 * Waiting screen shown before a replay. It loads both recorded fighter profiles, holds the camera
 * still and poses the boxers. OnFight then hands control to ReplayFightMode. Dismissing the screen
 * drops the searched opponent and restores the user's own profile.
 */
using UnityEngine;
using Marlboro.MatchRound;

public class ReplayWaitMode : GameMode
{
    Transform _player;
    Transform _enemy;

    bool _isChanging;

    /// <summary>
    /// True when the mode that led into the replay is one of the clan game types.
    /// </summary>
    bool isPrevClanGameMode
    {
        get
        {            
            GameType gameType = MonoSingleton<ReplayManager>.instance.PreGameType;
            return gameType == GameType.ClanDefenseGloveMode ||
                   gameType == GameType.ClanDefenseSkillMode ||
                   gameType == GameType.ClanExhibitionMode ||
                   gameType == GameType.ClanFightMode ||
                   gameType == GameType.ClanMemberMode ||
                   gameType == GameType.ClanProfileMode ||
                   gameType == GameType.ClanWaitMode;
        }
    }

    public ReplayWaitMode() : base(GameType.ReplayWaitMode) { }

    public override bool pausable      { get { return true;} }
    public override bool isShowEnemy   { get { return true; } }

    public override bool useVibrateInGame { get { return false; } }

    /// <summary>
    /// Builds both characters from the recorded profiles before setting the REPLAY match type and
    /// the wait stances.
    /// </summary>
    public override void Initialization()
    {
        base.Initialization();
        ReplayService.InitCharacter(GameManager.player, ReplayService.matchPlayerProfile);
        ReplayService.InitCharacter(GameManager.enemy, ReplayService.matchTargetProfile);

        MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
        MonoSingleton<GameManager>.instance.SetMatchType(MatchType.REPLAY);
        ApplyWaitMotion();
    }

	public override void OnEnterMode()
    {
        // Initialization runs before base.OnEnterMode, so the characters already carry the replay
        // profiles when the panel is refreshed.
        Initialization();
        base.OnEnterMode();
        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
        
        _player = GameManager.player.transform;
        _enemy = GameManager.enemy.transform;
	}

    public override void OnLeaveMode()
    {
        ApplyDefaultIdle();
        base.OnLeaveMode();
    }

    /// <summary>
    /// Swaps the menu music for the referee cue, then moves to the fight mode.
    /// </summary>
    public void OnFight()
    {
        AudioController.Stop("BGM_Main");
        AudioController.Play("Referee_Fight");
        if (MonoSingleton<GameManager>.available)
            MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ReplayFightMode);
    }

    /// <summary>
    /// Uses the current tier's background when tier data exists, and otherwise falls back to the
    /// base choice.
    /// </summary>
    public override string GetBackgroundName(Champion.SceneManagement.GameSceneData scene)
    {
        TierData tierData = TimeBox.GetTierData();
        if (tierData != null)
            return tierData.BackGround;

        return base.GetBackgroundName(scene);
    }

    /// <summary>
    /// The profile is restored here, so leaving without fighting does not leave replay data on the
    /// player. Returns true even when GameManager is gone and no cleanup runs.
    /// </summary>
    public override bool DismissMode()
    {
        if (!MonoSingleton<GameManager>.available)
            return true;
        MonoSingleton<GameManager>.instance.searchedData = null;
        ReplayService.RestoreUserProfile();
        return true;
    }

}

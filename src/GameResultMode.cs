/*
 * After a match, shows both boxers in a shop idle stance, with the loser fully scarred. The match
 * result is held until the mode is left. Next quits the game and routes back to the screen that
 * fits the match type. On leaving, mission data, sequences, characters, effects and opponent data
 * are all reset.
 */
using Champion.SceneManagement;
using DG.Tweening;
using Marlboro.MatchRound;
using Marlboro.Xml;
using System;
using UnityEngine;

public class GameResultMode : GameMode
{
    /// <summary>
    /// Set through SetMatchResultData and cleared in OnLeaveMode.
    /// </summary>
    [HideInInspector]
    public MatchResult matchResult;

    public GameResultMode() : base(GameType.GameResult) { }

    public override bool isShowEnemy { get { return true; } }
    public override bool showToastOnEnterMode { get { return false; } }
    public override bool pausable { get { return true; } }
    public override bool rounding { get { return false; } }

    /// <summary>
    /// Does not call base.OnEnterMode. It initializes and then resumes the boxers that were paused
    /// at the end of the fight.
    /// </summary>
    public override void OnEnterMode()
    {
        Initialization();
        MonoSingleton<GameManager>.instance.ResumeBoxers();
    }

    public override void Initialization()
    {
        base.Initialization();
        ApplyWaitMotion();

		// Only the loser gets the full scar, chosen by isPlayerWin.
		if(MonoSingleton<GameManager>.instance.isPlayerWin)
		{
			GameManager.enemy.MakeFullScar();
		}
		else
		{
			GameManager.player.MakeFullScar();
		}
    }

    public override void OnLeaveMode()
    {
        MatchService.ClearUnexpectedMissionData();
        matchResult = null;
        SequenceManager.Reset();
        MonoSingleton<GameManager>.instance.ResetCharacter();
        MonoSingleton<GameManager>.instance.ResetEffects();
        MonoSingleton<GameManager>.instance.ResetOpponentData();
        
        base.OnLeaveMode();
    }

    protected override void ApplyWaitMotion()
    {
		foreach(Character each in GameManager.boxers)
		{
			each.ApplyStance("Shop_Idle");
		}
    }

    protected override void ResetWaitMotion()
    {
		foreach(Character each in GameManager.boxers)
		{
			each.ResetIdleAnimation();
		}
    }

    public void SetMatchResultData(MatchResult result)
    {
        matchResult = result;
    }

    /// <summary>
    /// Always throws NotSupportedException, so profile jumps are never possible from this screen.
    /// </summary>
    public void OnShowUserProfile(long memberIdx)
    {
        throw new System.NotSupportedException("프로필 점프는 안됩니다.");
    }
    public override void Next()
    {
        // QuitGame runs before the switch, so every route below starts from a game that has
        // already ended.
        MonoSingleton<GameManager>.instance.QuitGame();
        switch(MonoSingleton<GameManager>.instance.matchType)
        {
            case MatchType.ARCADE:
            case MatchType.DAILY:
                {
                    MonoSingleton<GameManager>.instance.Back("ArcadeWorldMap");
                    break;
                }
            case MatchType.REVENGE:
                {
					MonoSingleton<GameManager>.instance.Back("DefenseRecordMode");
                    break;
                }
            case MatchType.EXHIBITION:
            case MatchType.DEFENSE:
                {
                    MonoSingleton<GameManager>.instance.Back("Menu");
                    break;
                }
			
            case MatchType.GROUP:
                // Group matches go to GroupMatchManager.Next instead of a scene back.
                MonoSingleton<GroupMatchManager>.instance.Next();
                break;

            default:
                {
                    // Any other match type falls back to ForceBack.
                    MonoSingleton<GameManager>.instance.ForceBack();
                    break;
                }
        }
    }
    
    /// <summary>
    /// Consumes the back press without going anywhere, so the player must use Next.
    /// </summary>
    public override bool Back()
    {
        return true;
    }
}

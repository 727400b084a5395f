/*
 * Shows the social match opponent before the fight and starts the fight on request. Entering the
 * mode re-runs setup: the camera stops following, the enemy is shown and the wait motion is
 * applied, then the current panel refreshes. OnFight asks the server to start the match and
 * switches to the fight mode on success. Leaving restores the default idle, and dismissing drops
 * the searched opponent data.
 */
using UnityEngine;
using WellFired;

using MaldivesUnity;

using Marlboro.MatchRound;
using Marlboro.Xml;
using Marlboro.Constants;

public class SocialmatchWaitMode : GameMode
{    
    public SocialmatchWaitMode() : base(GameType.SocialMatchWaitMode)
    {
        
    }

    public bool isRequestGameStart { get; set; }

    public override bool isShowEnemy
    {
        get
        {
            return true;
        }
    }

    public override void PreProcessor()
    {
        SocialMatchService.SetPickUserData();
        MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
    }

    public override void Initialization()
    {
        base.Initialization();
        MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
        GameManager.enemy.cachedGameObject.SetActive(true);
        ApplyWaitMotion();
    }

    public override void OnEnterMode()
    {
        Initialization();
        base.OnEnterMode();
        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
        MonoSingleton<GameManager>.instance.SetMatchType(MatchType.SocialMatch);
    }

    public override void OnLeaveMode()
    {
        ApplyDefaultIdle();
        base.OnLeaveMode();
    }

    public void OnFight()
    {
        // A second tap while a start request is pending does nothing.
        if (isRequestGameStart) return;
        isRequestGameStart = true;
        SocialMatchService.RequestGameStart((MaldivesResult onStartGameResult) =>
        {                        
            if (onStartGameResult.isSuccess)
            {
                AudioController.Stop("BGM_Main");
                AudioController.Play("Referee_Fight");
                MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SocialMatchFightMode);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(onStartGameResult);
            }
            // The flag is cleared after success and after failure, so the player can retry once
            // the error popup appears.
            isRequestGameStart = false;
        });
    }

    public override bool DismissMode()
    {
        MonoSingleton<GameManager>.instance.searchedData = null;
        return true;
    }
}

/*
 * Waiting screen before an event league fight. It clears any searched opponent, shows the enemy
 * and poses both boxers. OnFight sends one start request at a time for the selected NPC. The mode
 * switches to EventFightMode only when the server accepts.
 */
using Champion.UI;
using Marlboro.Gacha;
using Marlboro.MatchRound;
using Marlboro.Xml;

public class EventWaitMode : GameMode
{
    public EventWaitMode() : base(GameType.EventWaitMode) { }

    public override bool pausable { get { return true; } }
    /// <summary>
    /// True while a start request is in flight. It is set before the request and cleared in its
    /// callback.
    /// </summary>
    public bool IsRequestGameStart { get; private set; }
    public override bool isShowEnemy { get { return true; } }

    public override void Initialization()
    {
        base.Initialization();
        MonoSingleton<GameManager>.instance.searchedData = null;
        MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;

        // The enemy object may be inactive after the character select mode hid it, so it is
        // switched on here.
        GameManager.enemy.cachedGameObject.SetActive(true);

        ApplyWaitMotion();
        IsRequestGameStart = false;
    }
    
    public override void OnEnterMode()
    {
        Initialization();
        base.OnEnterMode();
        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
    }

    public override void OnLeaveMode()
    {
        Reset();
        base.OnLeaveMode();
    }

    public void Reset()
    {
        ApplyDefaultIdle();
    }

    public void OnFight()
    {
        // Ignores presses while a panel is being brought in or a start request is pending.
        if (MonoSingleton<UIPanelManager>.instance.isBringing)
        {
            return;
        }

        if (IsRequestGameStart)
        {
            return;
        }

        // With no selected NPC, nothing is sent and the flag stays false.
        NpcCharacterData npc = MonoSingleton<Npc>.instance.selected;

        if (npc != null)
        {
            IsRequestGameStart = true;
            MonoSingleton<EventLeagueManager>.instance.StartGame(delegate(MaldivesUnity.MaldivesResult result, GachaTicketHoldingAmount remain)
            {
                if (result.isSuccess)
                {
                    AudioController.Stop("BGM_Main");
                    AudioController.Play("Referee_Fight");
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.EventFightMode);
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }

                // Cleared on both success and failure, so the player can retry after an error.
                IsRequestGameStart = false;
            });
        }
    }
}

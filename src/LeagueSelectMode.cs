/*
 * Hosts the league selection screen, a pausable mode whose isShowPlayer is false. Entering the
 * mode reruns Initialization, which refreshes the current UI panel. It re-shows the player object
 * only while the user profile panel is open and both the game manager and the player exist.
 */
using Champion.SceneManagement;
using Champion.UI;
using Marlboro;
using Marlboro.UserData;

public class LeagueSelectMode : GameMode
{
    ///--------------------------------------------------------------------------------------------------------
    public LeagueSelectMode()
        : base(GameType.LeagueSelect)
    {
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
    public override bool isShowPlayer
    {
        get
        {
            return false;
        }
    }

    ///--------------------------------------------------------------------------------------------------------
    public override void Initialization()
    {
        base.Initialization();

        UIPanelManager.instance.RefreshCurPanel();

        // All three conditions must hold; if any fails, the player object is left as it was.
        if ( UIPanelManager.instance.IsPanelActive("UserProfilePanel") &&
            GameManager.available == true &&
            GameManager.player != null )
        {
            GameManager.player.cachedGameObject.SetActive(true);
        }
    }

    ///--------------------------------------------------------------------------------------------------------
    public override void OnEnterMode()
    {
        base.OnEnterMode();

        // Initialization runs after the base entry step on every entry, so the panel refresh and
        // the player check repeat each time the screen is returned to.
        Initialization();
    }
}

/*
 * Clan main screen mode whose Back handling offers an exit popup.
 */
using Marlboro;
using Marlboro.Npc;
using Marlboro.Rewards;
using Evdebex.UI;
using Marlboro.UserData;
using Champion.SceneManagement;

public class ClanMainMode : GameMode
{
    public ClanMainMode() : base(GameType.ClanMainMode) { }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
    }

    public override bool Back()
    {
        // Returns false, leaving navigation to the scene manager, when it can go back. Otherwise
        // it shows ExitPopup if not already open and reports the press as handled.
        if (GameManager.instance.sceneManager.canBack)
            return false;


        string popupName = "ExitPopup";
        if (!UIPopupManager.instance.IsShowPopup(popupName))
        {
            UIPopupUtil.ShowPopup(popupName);
            return true;
        }

        return false;
    }
}

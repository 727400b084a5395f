/*
 * Another player's profile (UIPanelManager.ShowProfilePanel with another member index): the scene
 * "OpponentProfileMode" shows the profile panel, which fetches that player's profile; the player's own boxer
 * stays hidden.
 */
public class OpponentProfileMode : GameMode
{
    public OpponentProfileMode() : base(GameType.OpponentProfileMode) { }

    public override bool isShowPlayer { get { return false; } }
}

/*
 * The player's own profile (UIPanelManager.ShowProfilePanel with the player's member index): the scene
 * "PlayerProfileMode" shows the profile panel in front of the player's boxer; back returns to the scene before.
 */
public class PlayerProfileMode : GameMode
{
    public PlayerProfileMode() : base(GameType.PlayerProfileMode) { }

    public override bool isShowPlayer { get { return true; } }

    public override bool isShowEnemy { get { return false; } }
}

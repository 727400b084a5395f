/*
 * Mode for the clan management screen that keeps base entry behaviour.
 */
using Marlboro;
using Marlboro.Rewards;
using Evdebex.UI;

public class ClanManagementMode : GameMode
{
    public ClanManagementMode()
        : base(GameType.ClanManagementMode)
    {
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
    }
}

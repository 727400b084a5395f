using Marlboro;
using Marlboro.Rewards;
using Evdebex.UI;
using Gear = Marlboro.Craft.Gear;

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

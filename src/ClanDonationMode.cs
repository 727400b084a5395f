using Marlboro;
using Marlboro.Game;
using Gear = Marlboro.Craft.Gear;

public class ClanDonationMode : GameMode
{
    public ClanDonationMode()
        : base(GameType.ClanDonationMode)
    {
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
    }
}

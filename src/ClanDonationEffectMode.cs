using Marlboro;

using Gear = Marlboro.Craft.Gear;

public class ClanDonationEffectMode : GameMode
{
    public ClanDonationEffectMode()
        : base(GameType.ClanDonationEffectMode)
    {
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
    }
}

/*
 * Mode for the clan donation screen using only base entry behaviour.
 */
using Marlboro;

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

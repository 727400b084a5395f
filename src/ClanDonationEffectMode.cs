/*
 * Mode for the clan donation effect screen that adds nothing to base entry behaviour.
 */
using Marlboro;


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

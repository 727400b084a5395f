namespace Evdebex.Skill
{
	// What a spend-confirmation popup asks about: recharging ranker match points, getting up at once from a
	// knock-down (with cash), drinking a clan drink.
	public enum eReaffirmedType
	{
		RankMatchPointCharge = 0,
		DownRecoveryNow,
		Clan_Drink,
	}
}

namespace Evdebex.Skill
{
	// The resource a spend-confirmation popup spends.
	public enum eResourceType
	{
		GOLD = 0,
		BLACK_GOLD,
		Diamond,
		Drink,
	}
}

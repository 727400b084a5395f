namespace Marlboro.Shop
{
	// What a hired staff member does for the boxer.
	public enum StaffOptionType
	{
		ONAIR_SPONSER,
		TIMEBOXSPEEDDOWN,
		GLOVE_UPGRADE_FEE,
		KO_HEALTH_RECOVERY,
		HYPER_BOOST,
		REDUCTION_ASSROLL,
	}
}

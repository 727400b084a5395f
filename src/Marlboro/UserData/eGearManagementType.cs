namespace Marlboro.UserData
{
	// The gear lines the gear management lists (a gear's main option read as one of them).
	public enum eGearManagementType
	{
		ALL,
		MEGA_PUNCH,
		POWER_JAB,
		POWER_HOOK,
		POWER_UPPERCUT,
		HP,
		DEF,
	}
}

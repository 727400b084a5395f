namespace Marlboro.UserData
{
	// The gear lines the gear management lists (a gear's main option read as one of them: the numbers are
	// MainOptionType's).
	public enum eGearManagementType
	{
		ALL = 0,
		MEGA_PUNCH = 1,
		POWER_JAB = 2,
		POWER_HOOK = 3,
		POWER_UPPERCUT = 4,
		HP = 5,
		DEF = 6,
	}
}

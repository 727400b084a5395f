namespace Marlboro.GameItem
{
	// What a consumable item does when used.
	public enum ConsumeType
	{
		DIAMOND,
		STAMINA,
		ACCUMULATION_STAMINA,
		RESTORE_STAMINA,
		BREAKTIME,
		RANKERMATCH,
		SpecialPowerUp,
		Stamina,
		BorrowedMoney,
		BreakTimeRage,
		TokenPowerUp,
		OptionChange,
		LookChange,
	}
}

namespace Marlboro.Shop
{
	// When a limited product's purchase count resets.
	public enum PeriodResetType
	{
		LAST_WEEK_THURSDAY,
		MONTH_BEGINNING,
		NONE,
	}
}

namespace Marlboro.ExtraIncome
{
	// What the extra income popup shows collected.
	public enum eIncomePopupType
	{
		Gold,
	}
}

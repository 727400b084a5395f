namespace Marlboro.GearSet
{
	// The gauges a boxer rolls up towards a target value (the index into its roll-up flags and targets).
	public enum RollupEnum
	{
		HP = 0,
		DP = 1,
		RAGE = 2,
	}
}

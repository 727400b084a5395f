namespace Marlboro.GearSet
{
	// The gauges a boxer rolls up towards a target value frame by frame (Character._rollupFlag/_rollupTargetData index).
	public enum RollupEnum
	{
		HP = 0,
		DP = 1,
		RAGE = 2,
	}
}

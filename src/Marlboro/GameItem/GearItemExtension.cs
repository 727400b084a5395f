namespace Marlboro.GameItem
{
	// The level a gear may reach now, asked of a gear that may be none (a glove slot not filled yet shows the
	// first level as the top: CommonLogicFunc gives 1 for no gear).
	public static class GearItemExtension
	{
		public static int GetGearCurMaxUpgradeLevel(this GearItem gear)
		{
			return Marlboro.Common.CommonLogicFunc.GetGearCurMaxUpgradeLevel(gear);
		}
	}
}

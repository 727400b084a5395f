/*
 * Looks up glove level-up steps by a text key built from a grade and a level.
 */
namespace Marlboro.GameItem
{
	// The glove level-up steps by "<rarity>_<level>".
	public class GearUpgradeTable : global::BaseTable<string, GearUpgradeItemData, GearUpgradeContainer, GearUpgradeTable>
	{
		public static string MakeKey(int rarity, int level)
		{
			// For example, rarity 1 and level 3 give "1_3", matching the Key attribute in the
			// rows.
			return rarity + "_" + level;
		}

		public GearUpgradeItemData Get(int rarity, int level)
		{
			return Get(MakeKey(rarity, level));
		}
	}
}

namespace Marlboro.UserData
{
	// The steps of the inventory's growth.
	public class InventoryCostTable : Marlboro.Xml.BaseTable<byte, InventoryCostItem, InventoryCostContainer, InventoryCostTable>
	{
		// The step an inventory of that many slots buys next: the step of the smallest size not below
		// it; null when the inventory can't grow any more.
		public InventoryCostItem GetNextItem(int maxCount)
		{
			InventoryCostItem next = null;
			foreach (InventoryCostItem item in Items.Values)
			{
				if (item.Count >= maxCount && (next == null || item.Count < next.Count))
				{
					next = item;
				}
			}
			return next;
		}
	}
}

/*
 * Serves staff rows from the table: one by id, or all of them copied into a new list, sorted by
 * ascending id and typed as StaffProductItem.
 */
using System.Collections.Generic;

namespace Marlboro.Shop
{
	// The hireable staff by id.
	public class StaffProductTable : global::BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>
	{
		public StaffProductItem GetStaffData(int staffId)
		{
			return Get(staffId);
		}

		public List<StaffProductItem> GetStaffItemList()
		{
			List<StaffProductItem> list = new List<StaffProductItem>();
			foreach (StaffProductData data in Items.Values)
			{
				list.Add(data);
			}
			list.Sort((a, b) => a.id.CompareTo(b.id));
			return list;
		}
	}
}

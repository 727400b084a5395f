using System.Collections.Generic;

namespace Marlboro.GameItem
{
	// The in-app products by (market product id, product number).
	public class InAppItemTable : global::BaseTable<KeyValuePair<string, int>, InAppItemData, InAppItemContainer, InAppItemTable>
	{
		protected override void OnLoad(InAppItemContainer loaded)
		{
			if (loaded == null)
			{
				return;
			}
			foreach (InAppItemData data in loaded.items)
			{
				Items[new KeyValuePair<string, int>(data.productID, data.productNo)] = data;
			}
		}

		public InAppItemData GetItemData(string productID, int productNo)
		{
			return Get(new KeyValuePair<string, int>(productID, productNo));
		}

		// A product by its market product id alone: the one of lowest product number.
		public InAppItemData GetItemData(string productID)
		{
			InAppItemData found = null;
			foreach (InAppItemData data in Items.Values)
			{
				if (data.productID == productID && (found == null || data.productNo < found.productNo))
				{
					found = data;
				}
			}
			return found;
		}

		// The active products of a shop tab, in their order.
		public List<InAppItemData> GetItems(short tab)
		{
			List<InAppItemData> list = FindAll(d => d.tab == tab && d.active);
			list.Sort((a, b) => a.order.CompareTo(b.order));
			return list;
		}
	}
}

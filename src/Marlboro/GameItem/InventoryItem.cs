using System;

namespace Marlboro.GameItem
{
	// A countable item in the inventory: how many (ItemValue), when it was bought and until when it may be used.
	[Serializable]
	public class InventoryItem : GameItem
	{
		public int ItemValue;
		public DateTime PurchasedDateTime;
		public DateTime ExpireDateTime = DateTime.MaxValue;

		public bool IsExpired(DateTime now)
		{
			return now >= ExpireDateTime;
		}
	}
}

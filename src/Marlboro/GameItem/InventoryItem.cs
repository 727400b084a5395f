using System;
using MaldivesUnity.LitJson;

namespace Marlboro.GameItem
{
	// A countable item in the inventory: how many (ItemValue), when it was bought, until when it may be used, a costume's colour.
	[Serializable]
	public class InventoryItem : GameItem
	{
		public int ItemValue;
		public DateTime PurchasedDateTime;
		public DateTime ExpireDateTime = DateTime.MaxValue;
		// A costume's colour (0 the first).
		[JsonAttrib(Name = "COSTUME_COLOR")]
		public int costumeColor;

		public bool IsExpired(DateTime now)
		{
			return now >= ExpireDateTime;
		}
	}
}

using System;

namespace Marlboro.Stat
{
	// A product of the game shop as the server lists it: its price and currency ("C" cash, "G" gold).
	[Serializable]
	public class GameShopProduct
	{
		public int ProductID;
		public string PriceType;
		public int PriceAmount;
	}
}

namespace Pelvedex.Store.Logic
{
	/// <summary>
	/// A product as the market sells it: the market's id and the game's product index, its text, and
	/// its price (shown, as a number, and the currency).
	/// </summary>
	public class ProductInfo
	{
		public string marketProductId;
		public int productIdx;
		public string title;
		public string description;
		public string price;
		public string priceValue;
		public string priceCurrency;
	}
}

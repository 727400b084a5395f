namespace Marlboro.Shop
{
	// Something with a price: its product id, currency ("C" cash, "G" gold, or an item) and amount.
	public interface IPurchasable
	{
		int productID { get; }

		string priceType { get; }

		int priceAmount { get; }
	}
}

namespace Marlboro.Bill
{
	// A request for a purchase id before the market is asked: the player's store token, the market product id,
	// the product number, the CRM package chosen, and the price the market shows (value and currency).
	public class GetPurchaseIdRequest
	{
		public string gameToken;
		public string marketProductId;
		public int productIdx;
		public int packageId;
		public string price;
		public string currencyCode;
	}
}

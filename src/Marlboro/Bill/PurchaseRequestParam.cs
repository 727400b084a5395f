using Champion.Advertisement;

namespace Marlboro.Bill
{
	// A market purchase to verify: the product, the purchase id the server gave, the market's receipt and
	// signature, and the market (sent as JSON, field names as they are).
	public class PurchaseRequestParam
	{
		public int productId;
		public string productMarketId;
		public long purchaseId;
		public string receipt;
		public string signature;
		public MarketType market;
	}
}

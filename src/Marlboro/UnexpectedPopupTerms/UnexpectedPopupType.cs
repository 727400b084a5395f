namespace Marlboro.UnexpectedPopupTerms
{
	// The kinds of sale popup the server may offer (sent as their number).
	public enum UnexpectedPopupType
	{
		None = 0,
		SaleEvent = 1,
		SaleFirstTimeSevenDays = 2,
		SaleFirstPurchasePackage = 3,
		SaleFirstPurchasePackageAfterTopRanker = 4,
		SalePremier = 5,
		SaleCostume = 6,
		SaleFirstEvent = 7,
		SaleFirstPurchaseChat = 8,
		SaleFirstPurchaseSketch = 9,
		SaleGlove = 10,
		SaleAbave1000 = 11,
		SaleFirstEffect = 12,
	}
}

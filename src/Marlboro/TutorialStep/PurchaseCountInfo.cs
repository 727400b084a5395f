using MaldivesUnity.LitJson;

namespace Marlboro.TutorialStep
{
	// How many times the player bought a product (PURCHASEINFO_LIST): the product and its number.
	public class PurchaseCountInfo
	{
		[JsonAttrib(Name = "PRODUCT_ID")]
		public string ProductID;

		[JsonAttrib(Name = "PRODUCT_NO")]
		public int ProductNo;

		[JsonAttrib(Name = "PURCHASE_COUNT")]
		public int PurchaseCount;
	}
}

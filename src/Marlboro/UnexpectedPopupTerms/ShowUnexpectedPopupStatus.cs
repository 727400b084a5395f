using MaldivesUnity.LitJson;

namespace Marlboro.UnexpectedPopupTerms
{
	// A sale popup to show now (SHOW_UNEXPECTEDPOPUP_STATUS), by the product it sells.
	public class ShowUnexpectedPopupStatus
	{
		[JsonAttrib(Name = "IAP_PRODUCT_ID")]
		public string IapProductId;

		[JsonAttrib(Name = "IAP_PRODUCT_NO")]
		public int IapProductNo;
	}
}

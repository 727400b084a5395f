using MaldivesUnity.LitJson;

namespace Marlboro.UnexpectedPopupTerms
{
	// A sale popup the server may offer (UNEXPECTEDPOPUP_DATA_LIST): its kind, the in-app product it sells
	// and a value of its kind (a price, a reason, a stage key).
	public class UnexpectedPopupData
	{
		[JsonAttrib(Name = "UNEXPECTED_POPUP_TYPE")]
		public UnexpectedPopupType UnexpectedPopup;

		[JsonAttrib(Name = "IAP_PRODUCT_ID")]
		public string IapProductId;

		[JsonAttrib(Name = "IAP_PRODUCT_NO")]
		public int IapProductNo;

		[JsonAttrib(Name = "VALUE")]
		public string Value = string.Empty;
	}
}

using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Opens the DiscountPackageGuidPopup view (the guide that leads to a sale offer) when the trigger fires;
	// for the glove sale it tells why the sale is offered.
	public static class DiscountPackageGuidPopup
	{
		public const string ReasonKey = "REASON";

		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data)
		{
			UnexpectedPopupOpener.Open("DiscountPackageGuidPopup", trigger, UnexpectedPopupOpener.MakeIntent(data));
		}

		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data, GloveShopReason reason)
		{
			Intent intent = UnexpectedPopupOpener.MakeIntent(data);
			intent[ReasonKey] = reason;
			UnexpectedPopupOpener.Open("DiscountPackageGuidPopup", trigger, intent);
		}
	}
}

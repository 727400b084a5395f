using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Opens the FirstPurchasePackagePopup view for the offer when the trigger fires.
	public static class FirstPurchasePackagePopup
	{
		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data)
		{
			UnexpectedPopupOpener.Open("FirstPurchasePackagePopup", trigger, UnexpectedPopupOpener.MakeIntent(data));
		}
	}
}

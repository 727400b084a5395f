using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Opens the SaleCustomEventPopup view for the offer when the trigger fires.
	public static class SaleCustomEventPopup
	{
		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data)
		{
			UnexpectedPopupOpener.Open("SaleCustomEventPopup", trigger, UnexpectedPopupOpener.MakeIntent(data));
		}
	}
}

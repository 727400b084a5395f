using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Opens the SaleFirstEventReinForcePopup view for the offer when the trigger fires.
	public static class SaleFirstEventReinForcePopup
	{
		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data)
		{
			UnexpectedPopupOpener.Open("SaleFirstEventReinForcePopup", trigger, UnexpectedPopupOpener.MakeIntent(data));
		}
	}
}

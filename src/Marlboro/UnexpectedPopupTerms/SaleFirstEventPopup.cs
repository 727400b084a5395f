using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Opens the SaleFirstEventPopup view for the offer when the trigger fires.
	public static class SaleFirstEventPopup
	{
		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data)
		{
			UnexpectedPopupOpener.Open("SaleFirstEventPopup", trigger, UnexpectedPopupOpener.MakeIntent(data));
		}
	}
}

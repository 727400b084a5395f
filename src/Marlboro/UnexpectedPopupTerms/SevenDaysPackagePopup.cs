using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Opens the SevenDaysPackagePopup view for the offer when the trigger fires.
	public static class SevenDaysPackagePopup
	{
		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data)
		{
			UnexpectedPopupOpener.Open("SevenDaysPackagePopup", trigger, UnexpectedPopupOpener.MakeIntent(data));
		}
	}
}

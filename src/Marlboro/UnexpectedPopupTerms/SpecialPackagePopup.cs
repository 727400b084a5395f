using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Opens the SpecialPackagePopup view for the offer when the trigger fires.
	public static class SpecialPackagePopup
	{
		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data)
		{
			UnexpectedPopupOpener.Open("SpecialPackagePopup", trigger, UnexpectedPopupOpener.MakeIntent(data));
		}
	}
}

using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Opens the PremierPackagePopup view for the offer when the trigger fires.
	public static class PremierPackagePopup
	{
		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data)
		{
			UnexpectedPopupOpener.Open("PremierPackagePopup", trigger, UnexpectedPopupOpener.MakeIntent(data));
		}
	}
}

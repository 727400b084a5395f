using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Opens the ChatPackagePopup view for the offer when the trigger fires.
	public static class ChatPackagePopup
	{
		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data)
		{
			UnexpectedPopupOpener.Open("ChatPackagePopup", trigger, UnexpectedPopupOpener.MakeIntent(data));
		}
	}
}

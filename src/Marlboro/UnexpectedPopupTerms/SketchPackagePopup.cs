using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Opens the SketchPackagePopup view for the offer when the trigger fires.
	public static class SketchPackagePopup
	{
		public static void OpenPopup(SerailTaskTrigger trigger, UnexpectedPopupData data)
		{
			UnexpectedPopupOpener.Open("SketchPackagePopup", trigger, UnexpectedPopupOpener.MakeIntent(data));
		}
	}
}

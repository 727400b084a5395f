using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// The event notice popup: a sale event's value is a world map key, prefixed with PrefixKey when it names
	// the stage directly (else the tira shop's stage of that place). Opens the SaleEventPopup view with the
	// stage (STAGE_DATA) when the trigger fires.
	public static class SaleEventPopupData
	{
		public const string PrefixKey = "ST_";
		public const string StageKey = "STAGE_DATA";

		public static void OpenPopup(SerailTaskTrigger trigger, BaseMapStageData stage, UnexpectedPopupData data)
		{
			Intent intent = UnexpectedPopupOpener.MakeIntent(data);
			intent[StageKey] = stage;
			UnexpectedPopupOpener.Open("SaleEventPopup", trigger, intent);
		}
	}
}

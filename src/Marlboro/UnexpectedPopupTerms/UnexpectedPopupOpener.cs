using MaldivesUnity;

namespace Marlboro.UnexpectedPopupTerms
{
	// Queues a sale popup as a popup task (the popup view of that name, with the offer in its intent:
	// UNEXPECTED_POPUP_DATA, and REASON or STAGE_DATA where the popup takes them).
	internal static class UnexpectedPopupOpener
	{
		public const string DataKey = "UNEXPECTED_POPUP_DATA";

		public static Intent MakeIntent(UnexpectedPopupData data)
		{
			Intent intent = new Intent();
			intent[DataKey] = data;
			return intent;
		}

		public static void Open(string popupName, SerailTaskTrigger trigger, Intent intent)
		{
			if (!SerialTaskManager.available)
			{
				return;
			}
			MonoSingleton<SerialTaskManager>.instance.AddSerialTask(new PopupTask(trigger ?? new ImmediateTrigger(), SerialTaskPriority.Default, new PopupInfo(popupName, intent)));
		}
	}
}

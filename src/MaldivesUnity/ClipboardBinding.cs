using UnityEngine;

namespace MaldivesUnity
{
	/// <summary>
	/// The device's clipboard, for the texts the player copies (the account id the support tab shows).
	/// </summary>
	public static class ClipboardBinding
	{
		public static void SetMessage(string message)
		{
			GUIUtility.systemCopyBuffer = message ?? string.Empty;
		}
	}
}

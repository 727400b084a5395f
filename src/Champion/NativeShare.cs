using UnityEngine;

namespace Champion
{
	/// <summary>
	/// Hands a picture or a link to the device's share sheet. The device this runs on has no apps to
	/// share to: each share is written to the log as the sheet would have received it.
	/// </summary>
	public static class NativeShare
	{
		public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
		{
			UnityEngine.Debug.Log(string.Format("Share{0} ({1}): {2} | {3} | {4} | {5} | {6}",
				chooser ? " via chooser" : string.Empty, mimeType, subject, body, chooserText, url, filePath));
		}
	}
}

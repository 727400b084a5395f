using UnityEngine;

namespace Champion.Util
{
	/// <summary>
	/// Helpers over the engine's application calls.
	/// </summary>
	public static class UnityUtil
	{
		/// <summary>
		/// Ends the game: the saved preferences are written out first, then the application quits.
		/// </summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			Application.Quit();
		}
	}
}

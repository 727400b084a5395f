using System;

using UnityEngine;

using Marlboro.GameAuth;
using MaldivesUnity;

namespace Champion.SocialPlatforms
{
	/// <summary>
	/// The game's Facebook side: the player's earlier Facebook sign-ins, how long a share may take, and
	/// linking the signed-in Facebook account to the game account.
	/// </summary>
	public static class Facebook
	{
		private const string LoginHistoryKey = "Facebook/LoginHistory";

		/// <summary>
		/// A share that hasn't answered in this time is given up.
		/// </summary>
		public const float ShareTimeOutSeconds = 10f;

		/// <summary>
		/// The player has signed in to Facebook from this device before.
		/// </summary>
		public static bool HasLoginHistory()
		{
			return PlayerPrefs.GetInt(Facebook.LoginHistoryKey, 0) != 0;
		}

		internal static void SetLoginHistory()
		{
			PlayerPrefs.SetInt(Facebook.LoginHistoryKey, 1);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Links the signed-in Facebook account to the game account, then calls onLinked; a refused link
		/// shows the server's error.
		/// </summary>
		public static void SendRequestLoginFacebook(Action onLinked)
		{
			if (GameService.IsLinked(PlatformType.Facebook))
			{
				if (onLinked != null)
				{
					onLinked();
				}
				return;
			}
			GameService.Link(PlatformType.Facebook, (MaldivesResult result, GetLinkResult linkResult) =>
			{
				if (!result.isSuccess)
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
					return;
				}
				if (onLinked != null)
				{
					onLinked();
				}
			});
		}
	}
}

using System;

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
		/// <summary>
		/// A share that hasn't answered in this time is given up.
		/// </summary>
		public const float ShareTimeOutSeconds = 10f;

		/// <summary>
		/// The player has signed in to Facebook from this device before.
		/// </summary>
		public static bool HasLoginHistory()
		{
			return FacebookPlatform.HasLoginHistory;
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

using System;
using System.Collections.Generic;

using MaldivesUnity.Util;

namespace Champion.SocialPlatforms
{
	/// <summary>
	/// A sign-in platform's social side: signing in to it, its friends, inviting them and sharing a picture.
	/// </summary>
	public interface ISocialPlatform
	{
		bool authenticated { get; }

		IUserProfile[] friends { get; }

		/// <summary>
		/// Signs in; callback(success, error).
		/// </summary>
		void Authenticate(Action<bool, string> callback);

		void SignOut();

		/// <summary>
		/// Loads the friends (then in friends); callback(success).
		/// </summary>
		void LoadFriends(Action<bool> callback);

		/// <summary>
		/// Invites friends to the game; callback(success, the ids invited).
		/// </summary>
		void Invite(Action<bool, List<string>> callback);

		/// <summary>
		/// Shares a picture (a file) with its text and link; callback(success, the post's id).
		/// </summary>
		void Share(string title, string description, string category, string imagePath, string link, string hashtag, string place, Action<bool, string> callback);
	}
}

/*
 * Signs the player in to Facebook through the SDK, remembers on the device that a sign-in once
 * succeeded, and wraps friends, invites and photo shares as Graph and app request calls that
 * answer through a callback. Authenticate starts the SDK if needed and clears the signed-out flag.
 * SignOut only sets that flag and empties the friends, leaving the SDK's own login as it is. The
 * authenticated property therefore reads true only while the SDK holds a login and SignOut has not
 * been called since.
 */
using System;
using System.Collections.Generic;

using Facebook.Unity;
using UnityEngine;
using MaldivesUnity.Util;
using Marlboro.Friend;

namespace Champion.SocialPlatforms
{
	/// <summary>
	/// Facebook as a social platform, through the Facebook SDK. Signing in is the SDK's login, which asks the
	/// player and answers signed in or cancelled. Friends, invites and shares go through the SDK's Graph calls
	/// and app requests, which need the player signed in.
	/// </summary>
	public class FacebookPlatform : ISocialPlatform
	{
		/// <summary>
		/// Set to 1 after any successful sign-in; nothing in this class clears it.
		/// </summary>
		private const string LoginHistoryKey = "Facebook/LoginHistory";

		/// <summary>
		/// Masks FB.IsLoggedIn, so authenticated is false after SignOut even while the SDK is still
		/// logged in.
		/// </summary>
		private bool signedOut;
		private IUserProfile[] loadedFriends = new IUserProfile[0];

		/// <summary>
		/// The player has signed in to Facebook from this device before.
		/// </summary>
		public static bool HasLoginHistory
		{
			get { return PlayerPrefs.GetInt(FacebookPlatform.LoginHistoryKey, 0) != 0; }
		}

		private static void SetLoginHistory()
		{
			PlayerPrefs.SetInt(FacebookPlatform.LoginHistoryKey, 1);
			// Writes the preference out at once instead of waiting for Unity to save it later.
			PlayerPrefs.Save();
		}

		public bool authenticated
		{
			get { return !this.signedOut && FB.IsLoggedIn; }
		}

		public IUserProfile[] friends
		{
			get { return this.loadedFriends; }
		}

		public void Authenticate(Action<bool, string> callback)
		{
			if (!FB.IsInitialized)
			{
				FB.Init();
			}
			this.signedOut = false;
			// An SDK already logged in answers success at once, without the dialog.
			if (FB.IsLoggedIn)
			{
				FacebookPlatform.SetLoginHistory();
				if (callback != null)
				{
					callback(true, null);
				}
				return;
			}
			// The SDK asks the player (its sign-in dialog) and answers with the token, or cancelled.
			FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, (ILoginResult result) =>
			{
				// Success needs both the SDK's login and a token in the answer.
				bool success = FB.IsLoggedIn && result.AccessToken != null;
				if (success)
				{
					FacebookPlatform.SetLoginHistory();
				}
				if (callback != null)
				{
					// The message is null on success, "cancelled" when the player closed the
					// dialog, else the SDK's error.
					callback(success, success ? null : (result.Cancelled ? "cancelled" : result.Error));
				}
			});
		}

		public void SignOut()
		{
			this.signedOut = true;
			this.loadedFriends = new IUserProfile[0];
		}

		public void LoadFriends(Action<bool> callback)
		{
			FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, (IGraphResult result) =>
			{
				List<object> list = GraphUtil.DeserializeJSONFriends(result.RawResult);
				// On an error or an unreadable answer, the earlier friend list is kept and the
				// callback gets false.
				if (string.IsNullOrEmpty(result.Error) && list != null)
				{
					List<IUserProfile> profiles = new List<IUserProfile>();
					foreach (object item in list)
					{
						Dictionary<string, object> friend = item as Dictionary<string, object>;
						if (friend == null || !friend.ContainsKey("id"))
						{
							continue;
						}
						string name = friend.ContainsKey("name") ? friend["name"] as string : null;
						// The picture object is wrapped under a "picture" key before it is parsed;
						// a missing or null picture gives null.
						string picture = friend.ContainsKey("picture") && friend["picture"] != null ? GraphUtil.DeserializePictureURL("{\"picture\":" + ((MaldivesUnity.LitJson.JsonData)friend["picture"]).ToJson() + "}") : null;
						profiles.Add(new FacebookUserProfile(friend["id"] as string, name, picture));
					}
					this.loadedFriends = profiles.ToArray();
				}
				if (callback != null)
				{
					callback(string.IsNullOrEmpty(result.Error) && list != null);
				}
			});
		}

		public void Invite(Action<bool, List<string>> callback)
		{
			FB.AppRequest(string.Empty, null, null, null, null, string.Empty, string.Empty, (IAppRequestResult result) =>
			{
				// On an error the callback gets false and an empty list, never null.
				List<string> ids = string.IsNullOrEmpty(result.Error) ? GraphUtil.DeserializeInvateJSONFriends(result.RawResult) : null;
				if (callback != null)
				{
					callback(ids != null, ids ?? new List<string>());
				}
			});
		}

		public void Share(string title, string description, string category, string imagePath, string link, string hashtag, string place, Action<bool, string> callback)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			form["caption"] = title ?? string.Empty;
			// Description "Won" and hashtag "#win" give "Won #win"; both null give "".
			form["message"] = ((description ?? string.Empty) + " " + (hashtag ?? string.Empty)).Trim();
			form["link"] = link ?? string.Empty;
			form["url"] = imagePath ?? string.Empty;
			FB.API("/me/photos", HttpMethod.POST, (IGraphResult result) =>
			{
				string postId = null;
				if (string.IsNullOrEmpty(result.Error))
				{
					Dictionary<string, string> post = GraphUtil.DeserializeJSONProfile(result.RawResult);
					postId = (post != null) ? post["id"] : null;
				}
				if (callback != null)
				{
					callback(postId != null, postId);
				}
			}, form);
		}
	}
}

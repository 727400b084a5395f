using System;
using System.Collections.Generic;

using Facebook.Unity;
using UnityEngine;
using MaldivesUnity.Util;
using Marlboro.Friend;

namespace Champion.SocialPlatforms
{
	/// <summary>
	/// Facebook as a social platform, through the Facebook SDK. Signing in hands over to the Facebook app; the
	/// sign-in ends when the game gets the focus back (OnApplicationFocus), signed in or not. Friends, invites
	/// and shares go through the SDK's Graph calls and app requests, which need the player signed in.
	/// </summary>
	public class FacebookPlatform : ISocialPlatform
	{
		private const string LoginHistoryKey = "Facebook/LoginHistory";

		private Action<bool, string> pendingSignIn;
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
			if (FB.IsLoggedIn)
			{
				FacebookPlatform.SetLoginHistory();
				if (callback != null)
				{
					callback(true, null);
				}
				return;
			}
			// The Facebook app asks the player; the answer comes when the game is back in front.
			this.pendingSignIn = callback;
		}

		/// <summary>
		/// The game is back in front: a sign-in in progress ends, signed in when the player allowed it.
		/// </summary>
		public void OnApplicationFocus(bool focus)
		{
			if (!focus || this.pendingSignIn == null)
			{
				return;
			}
			Action<bool, string> callback = this.pendingSignIn;
			this.pendingSignIn = null;
			if (FB.IsLoggedIn)
			{
				FacebookPlatform.SetLoginHistory();
				callback(true, null);
			}
			else
			{
				callback(false, "cancelled");
			}
		}

		public void SignOut()
		{
			this.signedOut = true;
			this.pendingSignIn = null;
			this.loadedFriends = new IUserProfile[0];
		}

		public void LoadFriends(Action<bool> callback)
		{
			FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, (IGraphResult result) =>
			{
				List<object> list = GraphUtil.DeserializeJSONFriends(result.RawResult);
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

using System;
using System.Collections.Generic;

using MaldivesUnity.LitJson;

namespace Marlboro.Friend
{
	/// <summary>
	/// Reads the Graph API's answers (their raw JSON text): the player's profile, the picture's address, a
	/// friend list and an app request's invited ids. An answer that isn't what was asked for (an error)
	/// reads as null.
	/// </summary>
	public static class GraphUtil
	{
		/// <summary>
		/// {"id":..,"name":..} -> id and name.
		/// </summary>
		public static Dictionary<string, string> DeserializeJSONProfile(string response)
		{
			JsonData json = GraphUtil.Parse(response);
			if (json == null || !json.ContainsKey("id"))
			{
				return null;
			}
			Dictionary<string, string> profile = new Dictionary<string, string>();
			profile["id"] = json["id"].ToString();
			profile["name"] = json.ContainsKey("name") && json["name"] != null ? json["name"].ToString() : string.Empty;
			return profile;
		}

		/// <summary>
		/// {"picture":{"data":{"url":..}}} -> the url.
		/// </summary>
		public static string DeserializePictureURL(string response)
		{
			JsonData json = GraphUtil.Parse(response);
			if (json == null || !json.ContainsKey("picture") || json["picture"] == null)
			{
				return null;
			}
			JsonData picture = json["picture"];
			if (picture.IsObject && picture.ContainsKey("data") && picture["data"] != null && picture["data"].ContainsKey("url"))
			{
				return picture["data"]["url"].ToString();
			}
			return null;
		}

		/// <summary>
		/// {"data":[{"id":..,"name":..}, ...]} (or {"friends":{"data":[...]}}) -> each friend as a dictionary
		/// of its fields.
		/// </summary>
		public static List<object> DeserializeJSONFriends(string response)
		{
			JsonData json = GraphUtil.Parse(response);
			if (json == null)
			{
				return null;
			}
			if (json.ContainsKey("friends") && json["friends"] != null)
			{
				json = json["friends"];
			}
			if (!json.ContainsKey("data") || json["data"] == null || !json["data"].IsArray)
			{
				return null;
			}
			List<object> friends = new List<object>();
			foreach (JsonData item in json["data"])
			{
				Dictionary<string, object> friend = new Dictionary<string, object>();
				foreach (string key in item.Keys)
				{
					friend[key] = (item[key] != null && (item[key].IsObject || item[key].IsArray)) ? (object)item[key] : (item[key] != null ? item[key].ToString() : null);
				}
				friends.Add(friend);
			}
			return friends;
		}

		/// <summary>
		/// An app request's answer {"request":..,"to":["id", ...]} -> the invited ids.
		/// </summary>
		public static List<string> DeserializeInvateJSONFriends(string response)
		{
			JsonData json = GraphUtil.Parse(response);
			if (json == null || !json.ContainsKey("to") || json["to"] == null)
			{
				return null;
			}
			List<string> ids = new List<string>();
			JsonData to = json["to"];
			if (to.IsArray)
			{
				foreach (JsonData id in to)
				{
					ids.Add(id.ToString());
				}
			}
			else
			{
				ids.AddRange(to.ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			}
			return ids;
		}

		private static JsonData Parse(string response)
		{
			if (string.IsNullOrEmpty(response))
			{
				return null;
			}
			try
			{
				JsonData json = JsonMapper.ToObject(response);
				return (json != null && json.IsObject && !json.ContainsKey("error")) ? json : null;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}

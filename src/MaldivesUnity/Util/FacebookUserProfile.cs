using UnityEngine;

namespace MaldivesUnity.Util
{
	/// <summary>
	/// A Facebook friend: the Facebook id, the name, the picture's address and the picture once downloaded.
	/// </summary>
	public class FacebookUserProfile : IUserProfile
	{
		public FacebookUserProfile(string id, string userName, string imageURL)
		{
			this.id = id;
			this.userName = userName;
			this.imageURL = imageURL;
		}

		public string id { get; private set; }

		public string userName { get; private set; }

		public string imageURL { get; private set; }

		public Texture2D image { get; set; }
	}
}

/*
 * Fills a match preview's boxer panel. Both Init overloads reduce their source (preview data or a
 * match profile) to a name, country, trophy count, picture URL and optional texture, and pass them
 * to Show. Show writes each value to whichever serialized widgets are set. A null source blanks
 * the panel.
 */
using Marlboro.MatchBot;
using Marlboro.Replay;
using UnityEngine;

namespace Champion
{
	/// <summary>
	/// Who a boxer of a match preview is: name, flag, trophies and picture, from the preview's data
	/// or from a match profile.
	/// </summary>
	public class OpponentPreviewInfo : MonoBehaviour
	{
		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UISprite flag;

		[SerializeField]
		private UILabel trophyLabel;

		[SerializeField]
		private UITexture picture;

		public void Init(stOpponentData data)
		{
			if (data == null)
			{
				Show(string.Empty, string.Empty, 0, null, null);
				return;
			}
			Show(data.name, data.country, data.trophy, data.url, data.picture);
		}

		public void Init(MatchUserProfile profile)
		{
			if (profile == null)
			{
				Show(string.Empty, string.Empty, 0, null, null);
				return;
			}
			// A profile carries no ready texture, so its picture always comes from the URL.
			Show(profile.UserName, profile.Country, profile.SCORE, profile.ProfileImgUrl, null);
		}

		private void Show(string name, string country, long trophy, string url, Texture texture)
		{
			if (nameLabel != null)
			{
				nameLabel.text = name ?? string.Empty;
			}
			MarlboroExtension.SetFlagImage(flag, country);
			if (trophyLabel != null)
			{
				// "n0" groups thousands with no decimals, e.g. 12345 shows as "12,345" in an
				// English culture.
				trophyLabel.text = trophy.ToString("n0");
			}
			if (picture != null)
			{
				// A texture already in hand is used before the URL.
				if (texture != null)
				{
					picture.mainTexture = texture;
				}
				else
				{
					MarlboroExtension.SetThumbnailImage(this, picture, url);
				}
			}
		}
	}
}

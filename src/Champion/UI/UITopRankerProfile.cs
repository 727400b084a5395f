using MaldivesUnity;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The first-ranked player on the leader board: name and flag, and a tap that opens their
	/// profile. Backup keeps the look of the boxer on the screen (the leader board shows the ranker
	/// on it) and Restore gives it back when the board closes.
	/// </summary>
	public class UITopRankerProfile : MonoBehaviour
	{
		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UISprite flag;

		private long memberIdx = -1;

		private string[] savedParts;

		public void Backup()
		{
			if (GameManager.player != null)
			{
				savedParts = (string[])GameManager.player.GetPartsNames().Clone();
			}
		}

		public void Restore()
		{
			if (GameManager.player != null && savedParts != null && savedParts.Length > 0)
			{
				GameManager.player.Equip(savedParts);
			}
			savedParts = null;
		}

		public void SetUserData(long rankerIdx, UserProfileData profile)
		{
			memberIdx = rankerIdx;
			if (profile == null || profile.userprofiledata == null)
			{
				return;
			}
			if (nameLabel != null)
			{
				nameLabel.text = profile.userprofiledata.UserName;
			}
			MarlboroExtension.SetFlagImage(flag, profile.userprofiledata.Country);
		}

		void OnClick()
		{
			if (memberIdx >= 0)
			{
				UIPanelManager.ShowProfilePanel(memberIdx);
			}
		}
	}
}

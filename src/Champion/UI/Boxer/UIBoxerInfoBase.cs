using Marlboro.Replay;
using UnityEngine;

namespace Champion.UI.Boxer
{
	/// <summary>
	/// The base of a boxer's preview on the match screens (the player's and the opponent's): the
	/// boxer's data (filled by the subclass), its name, flag and sponsor; InitPreview shows them,
	/// the subclass then its own parts.
	/// </summary>
	public class UIBoxerInfoBase : MonoBehaviour
	{
		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UISprite flag;

		[SerializeField]
		protected UIBoxerInfoSponsor sponsor;

		protected stOpponentData _opponentData = new stOpponentData();

		public stOpponentData opponentData
		{
			get { return _opponentData; }
		}

		/// <summary>
		/// Names the boxer otherwise than its data (the photo match's house boxer).
		/// </summary>
		public void SetName(string name)
		{
			_opponentData.name = name;
			if (nameLabel != null)
			{
				nameLabel.text = name ?? string.Empty;
			}
		}

		protected virtual void InitPreview()
		{
			if (nameLabel != null)
			{
				nameLabel.text = _opponentData.name ?? string.Empty;
			}
			MarlboroExtension.SetFlagImage(flag, _opponentData.country);
			if (sponsor != null)
			{
				sponsor.Set(_opponentData.vipInfo, _opponentData.type == OpponentType.Player);
			}
		}
	}
}

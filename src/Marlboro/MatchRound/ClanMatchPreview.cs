using Marlboro.Clan;
using UnityEngine;

namespace Marlboro.MatchRound
{
	/// <summary>
	/// The clan match's part of the opponent search screen: the player's clan (its name and points),
	/// beside the comparison of the two boxers.
	/// </summary>
	public class ClanMatchPreview : MonoBehaviour, IMatchPreview
	{
		[SerializeField]
		private OpponentCompare _opponentCompare;

		[SerializeField]
		private UILabel _clanName;

		[SerializeField]
		private UILabel _clanPoint;

		public void Init()
		{
			gameObject.SetActive(true);
			if (_opponentCompare != null)
			{
				_opponentCompare.Init();
			}

			ClanInfo clan = MonoSingleton<ClanManager>.instance.clanInfo;
			if (_clanName != null)
			{
				_clanName.text = clan != null ? clan.Name : string.Empty;
			}
			if (_clanPoint != null)
			{
				_clanPoint.text = clan != null ? clan.ClanPoint.ToString(StringTableExtension.NumberFormat) : string.Empty;
			}
		}

		public void Close()
		{
			gameObject.SetActive(false);
			if (_opponentCompare != null)
			{
				_opponentCompare.Close();
			}
		}

		public void UpdateUI(OpponentSearchState searchState)
		{
		}
	}
}

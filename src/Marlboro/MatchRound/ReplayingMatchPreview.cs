using Marlboro.MatchBot;
using UnityEngine;

namespace Marlboro.MatchRound
{
	/// <summary>
	/// The replay's part of the opponent search screen: the two boxers' trophies as they stood in the
	/// match replayed, beside the comparison of the two boxers.
	/// </summary>
	public class ReplayingMatchPreview : MonoBehaviour, IMatchPreview
	{
		[SerializeField]
		private OpponentCompare _opponentCompare;

		[SerializeField]
		private UILabel _playerTrophy;

		[SerializeField]
		private UILabel _targetTrophy;

		public void Init()
		{
			gameObject.SetActive(true);
			if (_opponentCompare != null)
			{
				_opponentCompare.Init();
			}
			ShowTrophy(_playerTrophy, ReplayService.matchPlayerProfile);
			ShowTrophy(_targetTrophy, ReplayService.matchTargetProfile);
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

		private static void ShowTrophy(UILabel label, MatchUserProfile profile)
		{
			if (label != null)
			{
				label.text = profile != null ? profile.SCORE.ToString(StringTableExtension.NumberFormat) : string.Empty;
			}
		}
	}
}

using UnityEngine;

namespace Marlboro.MatchRound
{
	/// <summary>
	/// The league match's part of the opponent search screen: what the search is doing (searching, no
	/// opponent found) and, once an opponent is found, the trophies and gold a win over it brings, beside
	/// the comparison of the two boxers.
	/// </summary>
	public class ChampionLeaguePreview : MonoBehaviour, IMatchPreview
	{
		[SerializeField]
		private OpponentCompare _opponentCompare;

		[SerializeField]
		private GameObject _searching;

		[SerializeField]
		private GameObject _searchFailed;

		[SerializeField]
		private UIScoringNaturalNumber _trophy;

		[SerializeField]
		private UIScoringNaturalNumber _gold;

		public void Init()
		{
			gameObject.SetActive(true);
			if (_opponentCompare != null)
			{
				_opponentCompare.Init();
			}

			PlayerSearchMode searchMode = MonoSingleton<GameModeManager>.instance.curGameMode as PlayerSearchMode;
			UpdateUI(searchMode != null ? searchMode.opponentSearchState : OpponentSearchState.Invalid);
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
			if (_searching != null)
			{
				_searching.SetActive(searchState == OpponentSearchState.SearchStart);
			}
			if (_searchFailed != null)
			{
				_searchFailed.SetActive(searchState == OpponentSearchState.SearchFailed);
			}

			PcCharacterData opponent = MonoSingleton<GameManager>.instance.searchedData;
			bool found = searchState == OpponentSearchState.SearchEnd && opponent != null;
			if (found && _opponentCompare != null)
			{
				_opponentCompare.UpdateUI();
			}
			ShowReward(_trophy, found ? opponent.acquirableLeaderScore : 0);
			ShowReward(_gold, found ? opponent.lootableGold : 0);
		}

		/// <summary>
		/// The search panel's blind match button: the popup offers the blind search (the fight starts as soon as it
		/// finds someone) and, for an ad, the free search.
		/// </summary>
		public void OnBlindMatchClick()
		{
			PlayerSearchMode searchMode = MonoSingleton<GameModeManager>.instance.curGameMode as PlayerSearchMode;
			if (searchMode == null || searchMode.CanSearchNow() == false)
			{
				return;
			}
			UIPopupUtil.ShowPopup("BlindMatchPopup", Champion.UI.UIBlindMatchPopup.Create(searchMode.BlindSearch, searchMode.FreeSearch));
		}

		private static void ShowReward(UIScoringNaturalNumber scoring, long value)
		{
			if (scoring == null)
			{
				return;
			}
			scoring.Init(0);
			if (value > 0)
			{
				scoring.Play(value, 0.8f);
			}
		}
	}
}

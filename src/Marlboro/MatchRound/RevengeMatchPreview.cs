using UnityEngine;

namespace Marlboro.MatchRound
{
	/// <summary>
	/// The revenge match's part of the opponent search screen: the stamina a revenge costs and the
	/// trophies and gold a win over the attacker brings, beside the comparison of the two boxers.
	/// </summary>
	public class RevengeMatchPreview : MonoBehaviour, IMatchPreview
	{
		[SerializeField]
		private OpponentCompare _opponentCompare;

		[SerializeField]
		private UILabelHelper _staminaCost;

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
			if (_staminaCost != null)
			{
				_staminaCost.DoRefresh(MonoSingleton<global::Constants>.instance.RevengeMatchRequireAp);
			}

			PcCharacterData opponent = MonoSingleton<GameManager>.instance.searchedData;
			ShowReward(_trophy, opponent != null ? opponent.acquirableLeaderScore : 0);
			ShowReward(_gold, opponent != null ? opponent.lootableGold : 0);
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

		private static void ShowReward(UIScoringNaturalNumber scoring, long value)
		{
			if (scoring == null)
			{
				return;
			}
			scoring.Init(0);
			scoring.Play(value, 0.8f);
		}
	}
}

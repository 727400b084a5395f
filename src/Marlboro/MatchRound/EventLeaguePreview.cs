using UnityEngine;

namespace Marlboro.MatchRound
{
	/// <summary>
	/// The event league's part of the opponent search screen: the event, its difficulty chosen, the time
	/// left to it and the tickets the match costs.
	/// </summary>
	public class EventLeaguePreview : MonoBehaviour, IMatchPreview
	{
		[SerializeField]
		private UILabel _eventName;

		[SerializeField]
		private UILabel _difficulty;

		[SerializeField]
		private UILabel _remainTime;

		[SerializeField]
		private UILabelHelper _ticketCost;

		public void Init()
		{
			gameObject.SetActive(true);

			EventLeagueManager eventLeague = MonoSingleton<EventLeagueManager>.instance;
			if (_eventName != null)
			{
				_eventName.text = eventLeague.eventLeagueName;
			}
			if (_difficulty != null)
			{
				_difficulty.text = eventLeague.difficultyName;
			}
			if (_remainTime != null)
			{
				_remainTime.text = eventLeague.remainTimeString;
			}
			if (_ticketCost != null)
			{
				_ticketCost.DoRefresh(eventLeague.currRequireAP);
			}
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}

		public void UpdateUI(OpponentSearchState searchState)
		{
		}
	}
}

using System.Collections.Generic;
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

		// What the screen shows for the other matches only (the league's search), hidden while this part shows.
		[SerializeField]
		private List<GameObject> _disableObject = new List<GameObject>();

		public void Init()
		{
			gameObject.SetActive(true);
			ShowOthers(false);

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
			ShowOthers(true);
		}

		private void ShowOthers(bool show)
		{
			foreach (GameObject obj in _disableObject)
			{
				if (obj != null)
				{
					obj.SetActive(show);
				}
			}
		}

		public void UpdateUI(OpponentSearchState searchState)
		{
		}
	}
}

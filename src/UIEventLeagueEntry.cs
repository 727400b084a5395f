using UnityEngine;

/// <summary>
/// The event league's button of the match screens: the running event league is chosen
/// (EventLeagueManager.SelectEventLeagueIdx) and its difficulties shown (EventDifficultySelectMode);
/// with no league running the manager tells the player so.
/// </summary>
public class UIEventLeagueEntry : MonoBehaviour
{
	void OnClick()
	{
		EventLeagueManager manager = MonoSingleton<EventLeagueManager>.instance;
		manager.SelectEventLeagueIdx();
		if (manager.CheckSelectedEventLeague())
		{
			MonoSingleton<GameManager>.instance.Goto("EventDifficultySelectMode");
		}
	}
}

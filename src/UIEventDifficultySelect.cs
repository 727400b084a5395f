using System.Collections.Generic;
using Marlboro.EventLeague;
using UnityEngine;

/// <summary>
/// The event league's difficulty screen (scene EventDifficultySelectMode): the league's title and
/// its difficulties in order, one item each (the items left over hidden); a difficulty chosen
/// (EventLeagueManager.SelectDifficulty) shows its opponents (EventCharacterSelectMode).
/// </summary>
public class UIEventDifficultySelect : UIPanelActivity
{
	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UIEventLeagueItem[] items;

	public override void OnEnter()
	{
		base.OnEnter();
		EventLeagueManager manager = MonoSingleton<EventLeagueManager>.instance;
		EventLeagueInfo info = manager.selectedEventLeagueInfo;
		if (title != null)
		{
			title.text = manager.eventLeagueName;
		}
		List<byte> difficulties = new List<byte>();
		if (info != null)
		{
			difficulties.AddRange(info.DifficultyInfo.Keys);
			difficulties.Sort();
		}
		for (int i = 0; i < items.Length; i++)
		{
			if (i >= difficulties.Count)
			{
				items[i].gameObject.SetActive(false);
				continue;
			}
			items[i].Set(difficulties[i], info.DifficultyInfo[difficulties[i]].DifficultyName, false, false);
			items[i].onSelect = OnSelectDifficulty;
		}
	}

	private void OnSelectDifficulty(UIEventLeagueItem item)
	{
		MonoSingleton<EventLeagueManager>.instance.SelectDifficulty((byte)item.value, delegate(MaldivesUnity.MaldivesResult result)
		{
			if (result.isSuccess)
			{
				MonoSingleton<GameManager>.instance.Goto("EventCharacterSelectMode");
			}
		});
	}
}

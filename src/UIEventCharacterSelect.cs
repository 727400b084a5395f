using System.Collections.Generic;
using Marlboro.EventLeague;
using Marlboro.MatchRound;
using UnityEngine;

/// <summary>
/// The event league's opponents of the chosen difficulty (scene EventCharacterSelectMode), in order:
/// each with its name, locked until the one before it is beaten, cleared once beaten. The one
/// chosen is fought as an event league match (EventCharacterSelectMode.OnSelected, then the wait
/// screen).
/// </summary>
public class UIEventCharacterSelect : UIPanelActivity
{
	[SerializeField]
	private UILabel difficultyName;

	[SerializeField]
	private UIEventLeagueItem[] items;

	public override void OnEnter()
	{
		base.OnEnter();
		MonoSingleton<GameManager>.instance.SetMatchType(MatchType.EVENT_LEAGUE);
		EventLeagueManager manager = MonoSingleton<EventLeagueManager>.instance;
		if (difficultyName != null)
		{
			difficultyName.text = manager.difficultyName;
		}
		List<EventLeagueNpc> npcs = manager.selectedDiffcultyNpcs;
		for (int i = 0; i < items.Length; i++)
		{
			NpcCharacterData npc = i < npcs.Count ? MonoSingleton<Npc>.instance.GetNpcData(npcs[i].EventNpcID) : null;
			if (npc == null)
			{
				items[i].gameObject.SetActive(false);
				continue;
			}
			items[i].Set(npc.npcID, npc.name, !manager.isUnlockNpc(npc.npcID), manager.IsClearNpc(npc.npcID));
			items[i].onSelect = OnSelectNpc;
		}
	}

	private void OnSelectNpc(UIEventLeagueItem item)
	{
		EventCharacterSelectMode mode = MonoSingleton<GameManager>.instance.curGameMode as EventCharacterSelectMode;
		NpcCharacterData npc = MonoSingleton<Npc>.instance.GetNpcData(item.value);
		if (mode != null && npc != null)
		{
			mode.OnSelected(npc);
		}
	}
}

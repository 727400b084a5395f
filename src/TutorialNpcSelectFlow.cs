/*
 * Selects an NPC on the ArcadeWorldMap panel by object name. It scans every descendant transform,
 * inactive ones included, and calls Select(true) on the CharacterListItem under each match.
 */
using UnityEngine;

public class TutorialNpcSelectFlow : TutorialBase
{
	public void OnSelectNpc1()
	{
		OnForceSelectNpc("Npc_1");
	}

	public void OnSelectNpc2()
	{
		OnForceSelectNpc("Npc_2");
	}

	void OnForceSelectNpc(string findNpc)
	{
		UIPanelActivity activity = MonoSingleton<UIPanelManager>.instance.FindPanel("ArcadeWorldMap");
		if(activity != null)
		{
			Transform[] buttons = activity.GetComponentsInChildren<Transform>(true);
			for(int i=0; i< buttons.Length; i++)
			{
				if(buttons[i].name.Equals(findNpc))
				{
					CharacterListItem npc1 = buttons[i].gameObject.GetComponentInChildren<CharacterListItem>();
					if(npc1 != null)
					{
						npc1.Select(true);
					}
				}
			}
		}
	}
}

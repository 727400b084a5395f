/*
 * Passes a value received through HandleContext to NPC objects once the next scene change
 * finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using Champion.SceneManagement;

public class UISkillCoachLevelUpPanel : UIPanelActivity
{
	private int _value;

	public override void OnEnter()
	{
		// Subscribes on each entry and unsubscribes after the first scene-change end, so the
		// handler runs once per entry.
		GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
	}

	void OnSceneChangeEnd(GameSceneData data)
	{
		List<GameObject> listTarget = GameManager.instance.sceneManager.GetTargetObjects(TargetTag.NPC);
		if (listTarget != null)
		{
			CallSkillCoachLevelUpPopup npc = null;
			foreach (GameObject go in listTarget)
			{
				npc = go.GetComponent<CallSkillCoachLevelUpPopup>();
				if (npc != null)
				{
					// Every NPC-tagged object that has the popup component receives the same
					// value.
					npc.SetPopupData(_value);
				}
			}
		}

		GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;
	}

	public override void HandleContext(Intent it)
	{
		// The stored value is what the NPCs receive; the "VALUE" entry must be a boxed int.
		_value = (int)it["VALUE"];
	}
}

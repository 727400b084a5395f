/*
 * Lists the training group's opponents in a fixed row of NpcSelectItem slots, keeps one of them
 * selected, shows its name and mission text, and starts the tutorial match against it. OnEnter
 * fills the slots in order and hides the unused ones. It then selects the first slot through the
 * same click path a player uses, which leads back to OnSelectItem here.
 */
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Npc;
using Marlboro.NpcMission;
using Marlboro.MatchRound;
using Text;

public class UITutorialSelectPanel : UIPanelActivity
{
	[SerializeField]
	private NpcSelectItem[] NpcList;

	[SerializeField]
	private UILabel PanelTitle;

	[SerializeField]
	private UILabel NpcName;

	[SerializeField]
	private UILabel MissionDesc;

	[SerializeField]
	private TCImageButton startBtn;

	private NpcGroupData _npcGroup;
	private NpcSelectItem selectedNpc;

	public override void OnEnter()
	{
		base.OnEnter();

		_npcGroup = ArcadeNpcTable.Instance.trainingGroup;

		if (NpcList == null)
		{
			return;
		}

		PanelTitle.text = StringTable.Instance.GetItem(_npcGroup.GroupNameID);

		// Fills only as many slots as both the row and the group allow; with 4 slots and 3 NPCs,
		// slot 3 is hidden.
		int count = Mathf.Min(NpcList.Length, _npcGroup.NpcIdxList.Length);

		for (int i = 0; i < count; i++)
		{
			NpcCharacterData npc = MonoSingleton<Npc>.instance.GetNpcData(_npcGroup.NpcIdxList[i]);
			NpcList[i].gameObject.SetActive(true);
			NpcList[i].Init(npc, OnSelectItem);
		}

		if (count < NpcList.Length)
		{
			for (int i = count; i < NpcList.Length; i++)
			{
				NpcList[i].gameObject.SetActive(false);
			}
		}

		// The button follows whether a selection exists; selecting the first slot below enables it
		// through RefreshUI.
		startBtn.isEnabled = selectedNpc != null;

		if (NpcList != null && NpcList.Length > 0)
		{
			NpcList[0].OnClickItem();
		}
	}

	public override void OnExit()
	{
		base.OnExit();
	}

	public override void Refresh()
	{
	}

	private void OnSelectItem(NpcSelectItem selectItem)
	{
		// Deselects the previous item before selecting the new one, so only one highlight and one
		// SELECT state exist at a time.
		if (selectedNpc != null)
		{
			selectedNpc.OnDeselectAnimation();
		}

		selectedNpc = selectItem;
		selectedNpc.OnSelectAnimation();

		RefreshUI();
	}

	private void RefreshUI()
	{
		if (selectedNpc == null)
		{
			return;
		}

		NpcMissionData missionData = NpcMissionTable.Instance.GetMissionData(selectedNpc._npc.npcID);
		MissionDesc.text = StringTable.Instance.GetItem(missionData.DescStringID);

		NpcName.text = selectedNpc._npc.name;

		startBtn.isEnabled = selectedNpc != null;
	}

	public void OnMissionStart()
	{
		// Stops here when the gear inventory check fails, before any match type is set.
		if (!UIPopupShortcut.CheckGearInventory(1, false, null))
		{
			return;
		}

		// Works only while the current game mode is the tutorial select mode; otherwise the click
		// does nothing.
		InGameTutorialSelectMode gameMode = MonoSingleton<GameManager>.instance.curGameMode as InGameTutorialSelectMode;

		if (gameMode == null)
		{
			return;
		}

		if (selectedNpc == null)
		{
			return;
		}
		MonoSingleton<GameManager>.instance.SetMatchType(MatchType.InGameTutorialSelect);
		gameMode.OnSelected(selectedNpc._npc);
	}
}

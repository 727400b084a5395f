/*
 * Shows the arcade opponent-selection panel for one NPC group. It swaps the group prefab with a
 * fade, passes NPC picks from the group into the name, mission and reward displays, and starts the
 * match for the chosen NPC. Navigate is the entry point for changing groups, and CreateGroup loads
 * the group prefab and subscribes OnSelectNpc, so a pick inside the group flows through
 * SetOpponentInfo into SetMission and SetpackageRewardItem. selectedGroup, selectedNpc and
 * curGroupInstance are the state these steps share. Init must run first so that _worldMap is set
 * before any fade locks inputs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Marlboro.Npc;
using Marlboro.Xml;
using Marlboro.StringTable;
using Marlboro.NpcMission;
using Marlboro.Achievement;
using Marlboro.MatchRound;
using Marlboro.Rewards;
using Champion.UI;

public class UINPCList : MonoBehaviour
{
	[SerializeField] private UIPanel _panel;
	[SerializeField] private UIPanel _groupPanel;
	[SerializeField] private UILabel _groupTitle;
	[SerializeField] private UILabel _groupNumber;
	[SerializeField] private UILabel _missionDesc;
	[SerializeField] private UILabel _npcName;
	[SerializeField] private UICustomButton _btnStart;

	// SFX
	[SerializeField] private string _FadeOutSfxName;
	[SerializeField] private string _FadeInSfxName;

	[SerializeField] private UIScrollView _scrollView;
	[SerializeField] private UIGrid _scrollGrid;

	private NpcGroupData selectedGroup;
	private UINpcGroup curGroupInstance;
	private UIArcadeWorldMap _worldMap;

	private Action onNavigateDone;
	private bool navigating;
	private NpcGroupData targetGroup;

	private bool needUnlockInput;

	/// <summary>
	/// Falls back to the table's minimum difficulty until a group has been created.
	/// </summary>
	public int selectedDifficulty
    {
		get
        {
			return selectedGroup != null ? selectedGroup.Difficult : ArcadeNpcTable.Instance.difficultyMin;
		}
    }
	public CharacterListItem selectedNpc { get; protected set; }

	public void Init(UIArcadeWorldMap worldmap)
	{
		_worldMap = worldmap;
		navigating = false;
		SetOpponentInfo(null);
		ResetMission();
	}

	#region 화면 전환
	/// <summary>
	/// Ignored while a transition runs, so a second request and its doneAction are dropped.
	/// Reselecting the shown group only fires the callback, immediately swaps without a fade, and
	/// otherwise the old group fades out, ChangeGroup rebuilds it and fades it in, and
	/// OnNavigateDone finishes.
	/// </summary>
	public void Navigate(NpcGroupData group, Action doneAction = null, bool immediately = false)
	{
		if (group == null || navigating)
		{
			return;
		}

		onNavigateDone = doneAction;
		targetGroup = group;

		if (selectedGroup == group)
		{
			OnNavigateDone();
			return;
		}

		if (immediately)
		{
			CreateGroup(targetGroup);
			OnNavigateDone();
		}
		else
		{
			// Inputs are locked only when no one else holds the lock, and needUnlockInput records
			// that this panel took it, so OnNavigateDone releases only its own lock.
			if (UIArcadeWorldMap.locked == false)
			{
				needUnlockInput = true;
				_worldMap.LockInputs(true);
			}

			navigating = true;
			UIPanelExtension.FadeOut(_groupPanel, ChangeGroup);
			AudioController.Play(_FadeOutSfxName);
		}
	}
	private void ChangeGroup()
	{
		CreateGroup(targetGroup);
		AudioController.Play(_FadeInSfxName);
		UIPanelExtension.FadeIn(_groupPanel, OnNavigateDone);
		targetGroup = null;

		// The start button stays off until an NPC in the new group is picked and SetOpponentInfo
		// enables it for unlocked NPCs.
		_btnStart.isEnabled = false;
	}
	private void OnNavigateDone()
    {
		if (onNavigateDone != null)
        {
			onNavigateDone();
		}
		// On the faded path, navigating is still true while the callback runs, so a Navigate
		// issued from inside the callback is rejected.
		onNavigateDone = null;

		navigating = false;

		if (needUnlockInput)
        {
			_worldMap.LockInputs(false);
			needUnlockInput = false;
		}
	}
	#endregion

	#region 상대 정보
	/// <summary>
	/// An NPC is selected only if it belongs to the displayed group at the current difficulty;
	/// otherwise the selection is cleared and the lock message is restored.
	/// </summary>
	public void SelectNpc(int npcID)
    {
		if (IsExistInGroup(npcID))
		{
			curGroupInstance.Select(npcID);
		}
		else
		{
			Deselect();
		}
	}

	public void Deselect(bool resetMission = true)
    {
		if (curGroupInstance == null)
        {
			return;
        }
		curGroupInstance.Deselect();

		if (resetMission)
        {
			ResetMission();
        }
	}

	private string GetPrefabName(int groupID)
    {
		return string.Format("Prefabs/UI/UIItems/NpcGroup_{0}", groupID);
    }
	private void CreateGroup(NpcGroupData group)
    {
		if (group == null)
        {
			return;
        }

		DeleteCurrentGroup();

		// selectedGroup is updated before the prefab loads, so it changes even when the load
		// fails.
		selectedGroup = group;

		string prefabName = GetPrefabName(group.GroupID);
		var opening = ResourceManager.LoadPrefab(prefabName);
		if (opening == null)
        {
			return;
        }
		curGroupInstance = GameObjectUtils.AttatchObject<UINpcGroup>(_groupPanel.transform, opening);
		// Subscribing before Init means any selection the group raises while initializing already
		// reaches OnSelectNpc.
		curGroupInstance.onSelectNpc += OnSelectNpc;
		curGroupInstance.Init(selectedGroup);

		_groupTitle.text = StringTable.Instance.GetItem(selectedGroup.GroupNameID);
		_groupNumber.text = StringTable.Instance.Format("Scene_WorldMap_SpotNumberName_Color", selectedGroup.GroupID);
	}

	protected bool IsExistInGroup(int npcID)
    {
		NpcGroupData groupData = ArcadeNpcTable.Instance.GetOpponentGroup(npcID);
		if (groupData == null)
        {
			return false;
        }

		return (groupData.GroupID == selectedGroup.GroupID) && (selectedDifficulty == groupData.Difficult);
    }
	private void DeleteCurrentGroup()
    {
		if (curGroupInstance != null)
        {
			GameObjectUtils.SafeDestroy(curGroupInstance.gameObject);
		}
	}

	/// <summary>
	/// IsBossMatch is set from the picked NPC before the start checks. During a tutorial the NPC
	/// starts even when locked; otherwise only an unlocked NPC starts a match.
	/// </summary>
	public void OnMissionStart()
    {
		ArcadeWorldMapMode mode = GameManager.instance.curGameMode as ArcadeWorldMapMode;
		if (mode == null)
			return;

		if (selectedNpc == null)
			return;

		GameManager.instance.IsBossMatch = selectedNpc.isBoss;
		if (TutorialManager.available && TutorialManager.instance.isTutorial == true)
        {
			mode.OnSelected(selectedNpc.npcData);
			return;
		}

		if (selectedNpc.isUnlocked)
		{
			mode.OnSelected(selectedNpc.npcData);
		}
	}

	public void OnClickRewardPopUp()
    {
		Intent param = new Intent();
		param.AddIntentData("CONTENTS", StringTable.Instance.GetItem("Popup_Arcade_AboutReward_Desc"));
		param.AddIntentData("POPUP_TYPE", CommonPopupType.OK);
		param.AddIntentData("IMAGE_TYPE", ImageType.Sprite);

		UIPopupUtil.ShowPopup("CommonImageListPopup", param, true);
	}

	/// <summary>
	/// A null target leaves the labels unchanged, which is why Init follows this call with
	/// ResetMission. The name line uses a format key that depends on difficulty, so difficulty 2
	/// gives "Scene_ArcadeNpcSelect_SelectNPCGuide_Lv2", and it falls back to the plain name when
	/// no group is found.
	/// </summary>
	private void SetOpponentInfo(CharacterListItem target)
    {
		if (target == null)
        {
			return;
        }

		ArcadeNpcData npcData = ArcadeNpcTable.Instance.GetNpcData(target.npcData.npcID);
		if (npcData == null)
			return;

		string name = target.npcData.name;
		int groupID = npcData.NpcID;
		NpcGroupData groupData = ArcadeNpcTable.Instance.GetOpponentGroup(groupID);

		if (groupData != null)
        {
			_npcName.text = StringTable.Instance.Format(string.Format("Scene_ArcadeNpcSelect_SelectNPCGuide_Lv{0}", groupData.Difficult), name);
        }
		else
        {
			_npcName.text = name;
		}
		
		_btnStart.isEnabled = target.isUnlocked;
		_scrollView.ResetPosition();

		NpcMissionData mission = NpcMissionTable.Instance.GetMissionData(npcData.NpcMissionID);
		SetMission(mission, groupID);

		target.RefreshToLevel();
	}

	/// <summary>
	/// With no group, or with an unlocked group, both labels are blanked; only a locked group shows
	/// the not-unlocked title and description.
	/// </summary>
	private void ResetMission()
    {
		string title = string.Empty;
		string desc = string.Empty;

		if (selectedGroup != null)
        {
			bool isLock = MonoSingleton<PCDataManager>.instance.isUnlockGroup(selectedGroup.GroupID, selectedGroup.Difficult) == false;
			if (isLock)
            {
				title = StringTable.Instance.GetItem("Scene_ArcadeNpcSelect_NotUnlock_Title");
				desc = StringTable.Instance.GetItem("Scene_ArcadeNpcSelect_NotUnlock_Desc");
			}
		}

		if (_npcName != null)
        {
			_npcName.text = title;
		}

		if (_missionDesc != null)
        {
			_missionDesc.text = desc;
		}
	}
	private void SetMission(NpcMissionData mission, int npcId)
	{
		// The description is filled only when a mission record exists; with none, the label is
		// cleared but the rewards are still refreshed.
		bool isLock = mission != null;

		string missionDesc = string.Empty;
		if (isLock)
        {
			string missionName = StringTable.Instance.GetItem(mission.DescStringID);
			missionDesc = StringTable.Instance.Format("Scene_ArcadeNpcSelect_MissionConditionDescColor", missionName);
		}

		if (_missionDesc != null)
        {
			_missionDesc.text = missionDesc;
		}

		SetpackageRewardItem(npcId);
	}
	private void SetpackageRewardItem(int npcID)
    {
		// npcID 0 leaves the existing reward slots as they were.
		if (npcID == 0)
		{
			return;
		}
		// Every existing slot is hidden first, so when the new NPC has fewer rewards, the slots
		// not refilled below stay hidden.
		for (int i = 0; i < _scrollView.transform.childCount; ++i)
		{
			ActiveRewardSlot(i, false);
		}

		int slotCount = 0;
		int totalItemCount = 0;

		// Ranks are walked downward from DIAMOND to GOLD, so higher-rank rewards take the lower
		// slot indices.
		for (AchievementType rank = AchievementType.DIAMOND; rank >= AchievementType.GOLD; --rank)
        {
			List<RewardItem> packageDatas = ArcadeRewardData.GetRewardPackageData(npcID, (int)rank);
			if (packageDatas == null)
            {
				continue;
			}

			totalItemCount += packageDatas.Count;
			// The scroll state is rewritten after each rank, so the last rank with data decides
			// it. For example, 3 DIAMOND items give a total of 3 and disable scrolling, then 2
			// more items make 5 and enable it.
			if (totalItemCount <= 4)
            {
				_scrollView.enabled = false;
			}
			else
            {
				_scrollView.enabled = true;
			}

			for (int i = 0; i < packageDatas.Count; ++i)
			{
				PackageRewardItem rewardSlot = ActiveRewardSlot(slotCount, true);
				if (rewardSlot == null)
				{
					// The index still advances so that later rewards keep their slot positions.
					slotCount++;
					continue;
				}

				MatchResultGradeData matchResultGradeData = ArcadeRewardData.GetMatchResultGrade(npcID);
				rewardSlot.Set(matchResultGradeData, packageDatas[i], rank, selectedNpc.isUnlocked);
				slotCount++;
			}
		}
	}

	private PackageRewardItem ActiveRewardSlot(int slotID, bool active)
	{
		PackageRewardItem script = null;
		// An index past the last child creates a new slot from the RewardItem prefab and asks the
		// grid to reposition; the active flag is applied only to slots that already exist.
		if (slotID >= _scrollView.transform.childCount)
		{
			string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "RewardItem");
			GameObject item = GameObjectUtils.AttatchObject(_scrollView.transform, prefabPath);
			if (item != null)
			{
				script = item.GetComponent<PackageRewardItem>();
				_scrollGrid.repositionNow = true;
			}
		}
		else
		{
			Transform slot = _scrollView.transform.GetChild(slotID);
			if (slot != null)
			{
				slot.gameObject.SetActive(active);
				script = slot.GetComponent<PackageRewardItem>();
			}
		}

		return script;
	}

	/// <summary>
	/// For a cleared difficulty, the group with the last index is used, so with 5 groups that is
	/// index 4. Otherwise the current opponent is used, and with neither, npcID stays 0 when it is
	/// passed to the world map.
	/// </summary>
	private void OnSelectGroupLevel(int difficulty)
    {
		if (selectedDifficulty == difficulty)
        {
			return;
		}

		int npcID = 0;
		if (PCDataManager.instance.IsDifficultyClear(difficulty))
        {
			int groupCount = ArcadeNpcTable.Instance.GetGroupCount(difficulty);
			NpcGroupData targetGroup = ArcadeNpcTable.Instance.GetGroupDataByIndex(difficulty, groupCount - 1);
			npcID = MonoSingleton<PCDataManager>.instance.FindOpponent(targetGroup);
		}
		else if (MonoSingleton<PCDataManager>.instance.currentOpponent != null)
        {
			npcID = MonoSingleton<PCDataManager>.instance.currentOpponent.NpcID;
		}

		_worldMap.SelectOpponent(npcID, false);
    }

	private void OnSelectNpc(CharacterListItem selected)
    {
		selectedNpc = selected;
		SetOpponentInfo(selected);
    }

	public void PlayNpcClear()
    {
		if (curGroupInstance == null)
        {
			return;
        }
		 
		// With no newly cleared opponent, the world map is told at once that the clear animation
		// ended, so its sequence goes on without one playing.
		ArcadeNpcData firstNpc = PCDataManager.instance.firstClearOpponent;
		if (firstNpc == null)
        {
			_worldMap.OnNpcClearEnd();
			return;
        }

		curGroupInstance.PlayClear(firstNpc.NpcID);
	}

	public void PlayNpcUnlock()
    {
		ArcadeNpcData npcData = PCDataManager.instance.unlockOpponent;
		if (npcData == null)
        {
			return;
		}
		curGroupInstance.PlayUnlock(npcData.NpcID);
	}

	#endregion
}

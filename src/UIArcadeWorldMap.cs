using System;
using Marlboro.MatchRound;
using Marlboro.Npc;
using UnityEngine;

/// <summary>
/// The arcade world map panel ("ArcadeWorldMap"): the NPC list of the opponent group shown, the
/// opponent chosen in it, and the animations after a fight (the NPC just beaten is marked
/// cleared, then the next one unlocked). While a change or an animation plays the map takes no
/// input (locked).
/// </summary>
public class UIArcadeWorldMap : UIPanelActivity
{
	/// <summary>
	/// True while the map takes no input.
	/// </summary>
	public static bool locked { get; private set; }

	[SerializeField]
	private UINPCList npcList;

	// The difficulties: a tap on one has the NPC list show that difficulty's group.
	[SerializeField]
	private UIMissionSelector missionSelector;

	private int lockCount;

	public override void OnEnter()
	{
		base.OnEnter();
		// The opponents picked here are fought as arcade matches (the opponent search panel shows them so).
		MonoSingleton<GameManager>.instance.SetMatchType(MatchType.ARCADE);
		lockCount = 0;
		locked = false;
		if (npcList == null)
		{
			return;
		}
		npcList.Init(this);

		PCDataManager pc = MonoSingleton<PCDataManager>.instance;
		// A new boxer has no current opponent yet: the ladder's first.
		ArcadeNpcData current = pc.currentOpponent ?? ArcadeNpcTable.Instance.GetOpponent(0);
		int npcID = current != null ? current.NpcID : 0;
		if (pc.firstClearOpponent != null)
		{
			// Back from a won fight: show the group of the NPC beaten and mark it cleared.
			npcID = pc.firstClearOpponent.NpcID;
			SelectOpponent(npcID, true);
			InitMissionSelector();
			PlayStorytelling(pc.firstClearOpponent, () =>
			{
				LockInputs(true);
				npcList.PlayNpcClear();
			});
			return;
		}
		SelectOpponent(npcID, true);
		InitMissionSelector();
	}

	private void InitMissionSelector()
	{
		if (missionSelector == null)
		{
			return;
		}
		missionSelector.onSelectMission = difficulty => npcList.SendMessage("OnSelectGroupLevel", difficulty);
		missionSelector.Init(npcList.selectedDifficulty);
	}

	/// <summary>
	/// Shows the NPC's story (on entering it, once unlocked, or on clearing it) when it has one, then goes on; the
	/// map gives its input back while the story takes taps.
	/// </summary>
	private void PlayStorytelling(ArcadeNpcData npc, Action then)
	{
		PCDataManager pc = MonoSingleton<PCDataManager>.instance;
		if (npc == null || !pc.HasStorytelling(npc))
		{
			then();
			return;
		}
		int held = lockCount;
		while (lockCount > 0)
		{
			LockInputs(false);
		}
		UIStorytelling.Play(pc.GetStorytellingId(npc), () =>
		{
			for (int i = 0; i < held; i++)
			{
				LockInputs(true);
			}
			then();
		});
	}

	public override void OnExit()
	{
		base.OnExit();
		while (lockCount > 0)
		{
			LockInputs(false);
		}
	}

	/// <summary>
	/// Takes the input away (or gives it back); calls nest.
	/// </summary>
	public void LockInputs(bool lockInput)
	{
		if (lockInput)
		{
			++lockCount;
			if (MonoSingleton<UIPanelManager>.available)
			{
				MonoSingleton<UIPanelManager>.instance.BlockInput();
			}
		}
		else if (lockCount > 0)
		{
			--lockCount;
			if (MonoSingleton<UIPanelManager>.available)
			{
				MonoSingleton<UIPanelManager>.instance.UnblockInput();
			}
		}
		locked = lockCount > 0;
	}

	/// <summary>
	/// Shows the group of the NPC and selects it (at once, or after the group change plays).
	/// </summary>
	public void SelectOpponent(int npcID, bool immediately)
	{
		if (npcList == null)
		{
			return;
		}
		NpcGroupData group = npcID != 0 ? ArcadeNpcTable.Instance.GetOpponentGroup(npcID) : null;
		if (group == null)
		{
			npcList.Deselect();
			return;
		}
		npcList.Navigate(group, () => npcList.SelectNpc(npcID), immediately);
	}

	/// <summary>
	/// The clear animation has played: the next NPC is unlocked.
	/// </summary>
	public void OnNpcClearEnd()
	{
		MonoSingleton<PCDataManager>.instance.OnShowOpponentFirstClear();
		PlayStorytelling(MonoSingleton<PCDataManager>.instance.unlockOpponent, () =>
		{
			if (npcList != null)
			{
				npcList.PlayNpcUnlock();
			}
			if (MonoSingleton<PCDataManager>.instance.unlockOpponent == null)
			{
				LockInputs(false);
			}
		});
	}

	/// <summary>
	/// The unlock animation has played: the map takes input again.
	/// </summary>
	public void OnNpcUnlockEnd()
	{
		MonoSingleton<PCDataManager>.instance.OnShowUnlockOpponent();
		LockInputs(false);
	}
}

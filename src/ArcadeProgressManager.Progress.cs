/*
 * Tracks the player's arcade ladder progress. Server clear records go into a per-NPC table and a
 * forward-only opponent index. Three markers (first-cleared, newly unlocked and next opponent) are
 * kept both in properties and in saved key values. Init must run first: on the first run it
 * replays the server list through Apply while initialized is still false, then rebuilds the
 * markers from saved keys in a fixed order. RefreshProgress later feeds single results through the
 * same Apply, which then also records first clears, and the query methods compare against the
 * group derived from the index.
 */
using UnityEngine;
using System.Collections.Generic;
using Marlboro.Npc;
using Marlboro.Storytelling;
using Marlboro.Xml;

public partial class ArcadeProgressManager
{
	/*========================================================================*
	 *	Property
	 *========================================================================*/
	public Marlboro.Npc.NpcGroupData currentGroup { get; private set; }
	public Marlboro.Npc.ArcadeNpcData nextOpponent { get; private set; }
	public Marlboro.Npc.ArcadeNpcData clearOpponent { get; private set; }
	public Marlboro.Npc.ArcadeNpcData unlockOpponent { get; private set; }
	public bool hasFirstClear
	{
		get { return clearOpponent != null; }
	}
	public bool hasUnlocked
	{
		get { return unlockOpponent != null; }
	}
	/// <summary>
	/// True once the clear table holds as many NPC entries as the table's opponentCount; every
	/// unlock and clear query below then answers true except IsDifficultyUnlock and
	/// IsOpponentUnlock.
	/// </summary>
	public bool clearAll
	{
		get { return clearTable.Count == BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.opponentCount; }
	}
	/// <summary>
	/// Falls back to the table's difficultyMin when the index points past the last opponent and
	/// currentGroup is null.
	/// </summary>
	public int currentDifficulty
	{
		get { return currentGroup != null ? currentGroup.Difficult : BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.difficultyMin; }
	}
	public int currentOpponentIndex
	{
		get { return _currentOpponentIndex; }
		private set
		{
			// The index never decreases: from 3, assigning 5 gives 5, but assigning 2 keeps 3;
			// either way changed is true, so currentOpponent and currentGroup are looked up again.
			bool changed = _currentOpponentIndex != value;
			_currentOpponentIndex = Mathf.Max(_currentOpponentIndex, value);
			if (changed)
			{
				currentOpponent = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetOpponent(_currentOpponentIndex);
				if (currentOpponent != null)
				{
					currentGroup = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetOpponentGroup(currentOpponent.NpcID);
				}
				else currentGroup = null;
			}
		}
	}
	public Marlboro.Npc.ArcadeNpcData currentOpponent { get; private set; }
	
	/*========================================================================*
	 *	기본 진행 처리
	 *========================================================================*/
	public void Init(Intent it)
	{
		if (it == null) return;
		// Without the progress key nothing is reset and initialized stays as it was.
		if (!it.Contains("ARCADE_PROGRESS")) return; //No Init
		currentOpponentIndex = 0;
		clearTable.Clear();
		var progress = (it["ARCADE_PROGRESS"] as List<ArcadeClearProgress>);
		if (progress != null && progress.Count > 0)
		{
			//DESC : 서버에서는 큰Key부터 작은Key로 넘겨주기 때문에 역순으로 계산
			for (int i = progress.Count - 1; i >= 0; i--) Apply(progress[i]);
		}
		// Order matters: the unlock check reads clearTable, and the next-opponent fallback reads
		// the index advanced by the replayed Apply calls.
		InitClearOpponent();
		InitUnlockOpponent();
		InitNextOpponent();
		// Set only after the replay, so Init's own Apply calls never count as first clears.
		initialized = true;
	}
	private void InitClearOpponent()
	{
		if(HasKeyValue(KeyNameClear))
		{
			int npcID;
			if(!GetKeyValue(KeyNameClear, out npcID)) ResetFirstClearOpponent();
			int opponentIndex = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetOpponentIndex(npcID);
			// Drops the stored clear once play has moved more than one opponent past it: a clear
			// at index 2 survives at current index 3 but is reset at 4.
			if (currentOpponentIndex > opponentIndex + 1) ResetFirstClearOpponent();
			else SetClearOpponent(npcID);
		}
	}
	private void InitUnlockOpponent()
	{
		if (HasKeyValue(KeyNameUnlock))
		{
			int npcID;
			if(!GetKeyValue(KeyNameUnlock, out npcID)) ResetKeyValue(KeyNameUnlock);
			// An unlock whose NPC is already cleared is stale and its key is deleted.
			if (IsOpponentClear(npcID)) ResetKeyValue(KeyNameUnlock);
			else SetUnlockOpponent(npcID);
		}
	}
	private void InitNextOpponent()
	{
		ArcadeNpcData npc = null;	
		if (HasKeyValue(KeyNameNext))
		{
			int npcID;
			GetKeyValue(KeyNameNext, out npcID);
			npc = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetNpcData(npcID);
			// A stored id the NPC table no longer knows is deleted, and the fallback below picks a
			// next opponent instead.
			if (npc == null) ResetKeyValue(KeyNameNext);
			else nextOpponent = npc;
		}
		if (nextOpponent == null)
		{
			npc = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetOpponent(currentOpponentIndex);
			if(npc != null)
			{
				var nextNpc = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetNextOpponent(npc.NpcID);
				if(nextNpc != null)
				{
					// Offers the following opponent only if its predecessor is cleared; otherwise
					// the opponent at the current index stays next. For the last opponent nothing
					// is set.
					if (IsOpponentUnlock(nextNpc.NpcID)) SetNextOpponent(nextNpc.NpcID);
					else SetNextOpponent(npc.NpcID);
				}
			}
		}
	}
	public void RefreshProgress(ArcadeClearProgress progress)
	{
		if (progress == null) return;
		Apply(progress);
		// clearOpponent may come from this call's Apply or from earlier; the NPC after the
		// reported one becomes both unlocked and next, and with no NPC after it the unlock is
		// cleared.
		if (clearOpponent != null)
		{
			ArcadeNpcData npc = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetNextOpponent((int)progress.NpcID);
			if (npc != null)
			{
				SetUnlockOpponent(npc.NpcID);
				SetNextOpponent(npc.NpcID);
			}
			else ResetUnlockOpponent();
		}
	}
	private void Apply(ArcadeClearProgress progress)
	{
		if (progress == null) return;
		if (!Npc.IsExist(progress.NpcID)) return;
		var npcData = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetNpcData((int)progress.NpcID);
		// Tutorial NPCs never enter the clear table or move the index.
		if (npcData != null && npcData.isTutorial) return;
		int min = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.difficultyMin;
		if (initialized)
		{
			// A first clear needs an NPC not yet in the table and a mission_clear_level of at
			// least difficultyMin; repeat clears only overwrite the entry.
			bool isFirstPass = !clearTable.ContainsKey((int)progress.NpcID) && progress.mission_clear_level >= min;
			if (isFirstPass) { SetClearOpponent(progress.NpcID); }
		}
		clearTable[(int)progress.NpcID] = progress;
		var next = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetNextOpponent((int)progress.NpcID);
		// The index moves to the NPC after the cleared one, so clearing index 4 sets it to 5
		// unless it is already higher.
		if (next != null) currentOpponentIndex = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetOpponentIndex(next.NpcID);
	}
	
	/*========================================================================*
	 *	언락 or 클리어 여부 판단
	 *========================================================================*/
	public bool IsGroupUnlock(int groupId, int difficulty)
	{
		if (clearAll) return true;
		// Lower difficulties count as unlocked and higher ones as locked. Within the current
		// difficulty the first group and every group id up to the current group's id are unlocked.
		if (difficulty < currentDifficulty) return true;
		else if (difficulty > currentDifficulty) return false;
		if (BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.IsFirstGroup(difficulty, groupId)) return true;
		return currentGroup != null && groupId <= currentGroup.GroupID;
	}
	public bool IsGroupClear(int groupId, int difficulty)
	{
		if (clearAll) return true;
		if (currentGroup == null) return false;
		if (difficulty < currentDifficulty) return true;
		else if (difficulty > currentDifficulty) return false;
		// Strictly less than the current group's id: the group being played is unlocked but not
		// cleared.
		return currentGroup != null && groupId < currentGroup.GroupID;
	}
	public bool IsOpponentClear(int npcId)
	{
		if (clearAll) return true;
		var clearData = GetClearData(npcId);
		return clearData != null;
	}
	public bool IsOpponentUnlock(int npcID)
	{
		var prevNpc = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetPrevOpponent(npcID);
		// The first opponent, which has no predecessor, is always unlocked; any other opponent
		// needs its predecessor cleared.
		if (prevNpc == null) return true;
		bool isClear = IsOpponentClear(prevNpc.NpcID);
		return isClear;
	}
	private ArcadeClearProgress GetClearData(int npcId)
	{
		ArcadeClearProgress data = null;
		if (clearTable == null) return null;
		clearTable.TryGetValue(npcId, out data);
		return data;
	}
	public bool IsDifficultyUnlock(int difficulty)
	{
		return difficulty <= currentDifficulty;
	}
	public bool IsDifficultyClear(int difficulty)
	{
		if (clearAll) return true;
		return difficulty < currentDifficulty;
	}
	
	/*========================================================================*
	 *	DB업데이트
	 *========================================================================*/
	private void SetClearOpponent(int npcID)
	{
		var npc = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetNpcData(npcID);
		// An id missing from the NPC table erases the saved clear marker rather than keeping an
		// old one.
		if (npc == null) { ResetFirstClearOpponent(); return; }
		SetKeyValue(KeyNameClear, npcID);
		clearOpponent = npc;
	}
	public void SetNextOpponent(int npcID)
	{
		var npc = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetNpcData(npcID);
		// Unknown ids are ignored, leaving the previous next opponent and its key in place.
		if (npc == null) return;
		SetKeyValue(KeyNameNext, npcID);
		nextOpponent = npc;
	}
	public void ResetFirstClearOpponent()
	{
		ResetKeyValue(KeyNameClear);
		clearOpponent = null;
	}
	public void SetUnlockOpponent(int npcID)
	{
		var npc = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetNpcData(npcID);
		if (npc == null) { ResetUnlockOpponent(); return; }
		SetKeyValue(KeyNameUnlock, npcID);
		unlockOpponent = npc;
	}
	public void ResetUnlockOpponent()
	{
		ResetKeyValue(KeyNameUnlock);
		unlockOpponent = null;
	}
	
	/*========================================================================*
	 *	유틸
	 *========================================================================*/
	public int FindOpponent(NpcGroupData groupData)
	{
		if (groupData != null)
		{
			// Scans from the end of the group's list and returns the last unlocked NPC, so with
			// [a, b, c] where only a and b are unlocked it returns b; returns 0 for a null group
			// or none unlocked.
			for (int i=groupData.npcCount-1; i>=0; i--)
			{
				int npcId = groupData.NpcIdxList[i];
				if (IsOpponentUnlock(npcId)) return npcId;
			}
		}
		return 0;
	}
	public bool HasStorytelling(ArcadeNpcData npcData)
	{
		int storytellingId = GetStorytellingId(npcData);
		return BaseTable<int, List<StorytellingNode>, StorytellingContainer, StorytellingTable>.Items.ContainsKey(storytellingId);
	}
	public int GetStorytellingId(ArcadeNpcData npcData)
	{
		if(npcData != null)
		{
			// Checked before the unlock marker, so an NPC that is both gets its clear story id;
			// any other NPC gets 0.
			if (npcData == clearOpponent) return npcData.StorytellingClearID;
			else if(npcData == unlockOpponent) return npcData.StorytellingEnterID;
		}
		return 0;
	}

}

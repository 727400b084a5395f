/*
 * Holds the client-side state of the current event league: the league data and clear progress
 * fetched from the server, the chosen difficulty and the chosen opponent. Init fetches the league.
 * SelectEventLeagueIdx and then SelectDifficulty must run before StartGame and GameResult, because
 * those send the selected event, difficulty and opponent ids, which fall back to 0 when nothing is
 * selected. The opponents in a difficulty form an ordered chain, and one opens when it or the one
 * before it is cleared. After a won match, GameResult sets the seq ids that drive the clear and
 * unlock display, and OnFinishedAllSequences then moves focus on to the unlocked opponent.
 */
using Marlboro.EventLeague;
using Marlboro.Gacha;
using MaldivesUnity.Util;
using Marlboro.StringTable;
using Marlboro.UserData;
using Marlboro.MatchRound;
using Marlboro.Xml;
using System;
using System.Collections.Generic;
using MaldivesUnity;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EventLeagueManager : MonoSingleton<EventLeagueManager>
{
	// Event
	private EventLeague _eventLeague = null;

	public EventLeague LeagueData
	{
		get
		{
			return _eventLeague;
		}
	}

	/// <summary>
	/// One entry per cleared opponent, keyed by event, difficulty and opponent id; while it is
	/// null, no opponent counts as cleared.
	/// </summary>
	private List<EventLeagueProgress> _eventProgress = null;

	public List<EventLeagueProgress> EventProgress
	{
		get
		{
			return _eventProgress;
		}
	}

	/// <summary>
	/// Set only by SelectEventLeagueIdx; stays null until then, or when no league data is loaded.
	/// </summary>
	private EventLeagueInfo _selectedEventLeague = null;

	/// <summary>
	/// Returns 0 when nothing is selected, so server calls made before selection send event id 0.
	/// </summary>
	public int selectedEventLeagueIdx
	{
		get
		{
			if (_selectedEventLeague == null)
			{
				return 0;
			}

			return _selectedEventLeague.EventID;
		}
	}

	public EventLeagueInfo selectedEventLeagueInfo
	{
		get
		{
			return _selectedEventLeague;
		}
	}

	/// <summary>
	/// Chosen by SelectDifficulty and set back to null on every league reload.
	/// </summary>
	private EventLeagueDifficultyInfo _selectedDiffculty = null;

	public byte selectedEventDifficultyIdx
	{
		get
		{
			if (_selectedDiffculty == null)
			{
				return 0;
			}

			return _selectedDiffculty.EventDifficulty;
		}
	}

	private int _selectedNpcId = 0;

	public int selectedNpcId
	{
		get
		{
			return _selectedNpcId;
		}
	}

	/// <summary>
	/// Returns a fresh empty list when no difficulty is chosen, so callers can iterate without null
	/// checks; otherwise it returns the difficulty's own list, whose order is the unlock order.
	/// </summary>
	public List<EventLeagueNpc> selectedDiffcultyNpcs
	{
		get
		{
			if (_selectedDiffculty == null)
			{
				return new List<EventLeagueNpc>();
			}
			return _selectedDiffculty.EventLeagueNpc;
		}
	}

	/// <summary>
	/// The three seq ids describe what to show after a match: the opponent first cleared, the one
	/// it unlocked, and the one to focus next; 0 means none.
	/// </summary>
	public int seqFirstClearNpcId
	{
		get;
		private set;
	}

	public int seqUnlockNpcId
	{
		get;
		private set;
	}

	public int seqNextNpcId
	{
		get;
		private set;
	}
		
	/// <summary>
	/// Looks up the AP cost of the selected opponent in the chosen difficulty; gives 0 when no
	/// difficulty is chosen or the opponent is not in its list.
	/// </summary>
	public int currRequireAP
	{
		get
		{
			if (_selectedDiffculty == null)
			{
				return 0;
			}

			int find_idx = _selectedDiffculty.EventLeagueNpc.FindIndex(x => x.EventNpcID == _selectedNpcId);
			if (find_idx < 0)
			{
				return 0;
			}
				
			return _selectedDiffculty.EventLeagueNpc[find_idx].RequireAP;
		}
	}

	public string remainTimeString
	{
		get
		{
			if (_selectedEventLeague == null)
			{
				return string.Empty;
			}
			// Measured from UTC now to the event end, so it goes negative once the event is over.
			TimeSpan remain = _selectedEventLeague.EventEndDate - CommonUtil.UTCNow;
			return StringTableExtension.GetRemainTimeString(StringTable.Instance, remain);
		}
	}

	public string eventLeagueName
	{
		get
		{
			if (_selectedEventLeague == null)
			{
				return string.Empty;
			}

			return _selectedEventLeague.EventTItle;
		}
	}

	public string difficultyName
	{
		get
		{
			if (_selectedDiffculty == null)
			{
				return string.Empty;
			}

			return _selectedDiffculty.DifficultyName;
		}
	}

	public override void Init()
	{
		base.Init();

		// Fetches league data with no callback; the results land only in the cached fields.
		GetEventLeague(null);
	}


	public override void OnReset()
	{
	}

	// 선택한 이벤트 리그 idx를 가져옴
	public bool SelectEventLeagueIdx()
	{

		// Copies the loaded league's event info into the selection; returns false and clears the
		// selection when nothing is loaded.
		if (_eventLeague == null || _eventLeague.EventLeagueData == null)
		{
			_selectedEventLeague = null;
			return false;
		}

		_selectedEventLeague = _eventLeague.EventLeagueData;

		return true;
	}

	// 난이도를 선택
	public void SelectDifficulty(byte difficulty, Action<MaldivesResult> onResult)
	{
		// 이벤트 난이도 id 세팅
		if (_selectedEventLeague != null && _selectedEventLeague.DifficultyInfo.ContainsKey(difficulty) == true)
		{
			// Set only when the difficulty exists in the selected league; otherwise the previously
			// chosen difficulty stays.
			_selectedDiffculty = _selectedEventLeague.DifficultyInfo[difficulty];

			// 이벤트 npc id 세팅
			// 최초 노출 npc는 가장 마지막 Npc로 세팅
			if (selectedDiffcultyNpcs.Count > 0)
			{
				// The default focus is the last opponent, which stays selected when every opponent
				// is already cleared: with 11, 12 and 13 all cleared, the loop below finds no gap
				// and 13 remains.
				_selectedNpcId = selectedDiffcultyNpcs[selectedDiffcultyNpcs.Count - 1].EventNpcID;
			}
		}

		if (_eventProgress != null)
		{
			// Picks the first opponent in order that has no progress entry, which is the next one
			// to beat; with 11 cleared and 12 and 13 not, 12 is selected.
			for (int i = 0; i < selectedDiffcultyNpcs.Count; ++i)
			{
				EventLeagueProgress prgs = _eventProgress.Find(x => x.EventID == selectedEventLeagueIdx && x.EventDifficulty == selectedEventDifficultyIdx && x.EventNpcID == selectedDiffcultyNpcs[i].EventNpcID);
				if (prgs == null)
				{
					_selectedNpcId = selectedDiffcultyNpcs[i].EventNpcID;
					break;
				}
			}
		}

		// Entering a difficulty resets the post-match sequence, so only the selected opponent is
		// focused.
		seqFirstClearNpcId = 0;
		seqUnlockNpcId = 0;
		seqNextNpcId = _selectedNpcId;


		// Always reports success, even when the difficulty was not found.
		onResult(MaldivesResult.CreateSuccess());
	}

	// 이벤트 리그 시작
	public void StartGame(EventLeagueService.OnStartGame onResult)
	{
		// Sends the current selection; the callback passes the result and the remaining ticket
		// amount straight through.
		EventLeagueService.StartGame(
			instance.selectedEventLeagueIdx,
			instance.selectedEventDifficultyIdx,
			instance.selectedNpcId,
			(MaldivesResult result, GachaTicketHoldingAmount remain) =>
			{
				onResult(result, remain);
			});
	}

	// 이벤트 리그 종료
	public void GameResult(EventLeagueService.OnGameResult onResult)
	{
		// Sends the next opponent in order along with the current one, or 0 when the current one
		// is last.
		EventLeagueService.GameResult(selectedEventLeagueIdx, selectedEventDifficultyIdx, _selectedNpcId, GetNextNpcId(),
			(MaldivesResult result, List<PlayLog> playLogList, MatchResult matchResult, List<EventLeagueProgress> clear_progress) =>
			{
				if (result.isSuccess == true)
				{
					if (GameManager.instance.isPlayerWin == true)
					{
						// A server progress list longer than the cached one means this win was a
						// first clear. For example, 2 cached entries and 3 returned: the selected
						// opponent was just cleared, and if a next opponent exists it becomes both
						// the unlocked and the next focused id.
						if (_eventProgress != null && clear_progress != null && _eventProgress.Count < clear_progress.Count)
						{
							if (0 < GetNextNpcId())
							{
								seqFirstClearNpcId = _selectedNpcId;
								seqUnlockNpcId = GetNextNpcId();
								seqNextNpcId = seqUnlockNpcId;
							}
							else
							{
								// First clear of the last opponent: there is nothing new to
								// unlock, so focus stays on it.
								seqFirstClearNpcId = _selectedNpcId;
								seqUnlockNpcId = 0;
								seqNextNpcId = _selectedNpcId;
							}
							
						}
						else
						{
							// A win over an opponent already cleared has no clear or unlock to
							// show.
							seqFirstClearNpcId = 0;
							seqUnlockNpcId = 0;
							seqNextNpcId = _selectedNpcId;
						}
						
						// The cached progress is replaced only after a win; a loss keeps the old
						// list.
						_eventProgress = clear_progress;
					}
					else
					{
						seqFirstClearNpcId = 0;
						seqUnlockNpcId = 0;
						seqNextNpcId = _selectedNpcId;
					}
				}

				// The caller is notified whether or not the request succeeded.
				onResult(result, playLogList, matchResult, clear_progress);
			});
	}

	// 선택된 npc Id 저장
	public void SelectNpcId(int npcId)
	{
		// Also passes the id to Npc so both hold the same selection.
		_selectedNpcId = npcId;
		Npc.instance.SelectNpc(_selectedNpcId);
	}

	/// <summary>
	/// True only when progress has an entry for this opponent in the currently selected event and
	/// difficulty.
	/// </summary>
	public bool IsClearNpc(int npcId)
	{
		if (_eventProgress == null)
			return false;
			
		EventLeagueProgress prgs = _eventProgress.Find(x => x.EventID == selectedEventLeagueIdx && x.EventDifficulty == selectedEventDifficultyIdx && x.EventNpcID == npcId);
		return prgs != null;
	}

	public bool isUnlockNpc(int npcId)
	{
		// 이미 완료한 NPC
		if (IsClearNpc(npcId) == true)
		{
			return true;
		}


		// 완료해야 하는 NPC에해당 되는지 체크
		int selectedIdx = selectedDiffcultyNpcs.FindIndex(x => x.EventNpcID == npcId);
		// Index 0, the first opponent, is always unlocked, and so is an id that is not in the
		// chosen difficulty (-1).
		if (selectedIdx < 1)
		{
			return true;
		}


		// 바로 이전 NPC를 완료했는지 체크
		if (IsClearNpc(selectedDiffcultyNpcs[selectedIdx - 1].EventNpcID) == true)
		{
			// An opponent opens once the one right before it is cleared; for example, 13 unlocks
			// when 12 is cleared.
			return true;
		}

		return false;
	}

	public int GetNextNpcId()
	{
		// Stops one short of the end so that i + 1 stays in range; the last opponent, or an id not
		// in the list, gives 0.
		for (int i = 0; i < selectedDiffcultyNpcs.Count - 1; ++i)
		{
			if (selectedDiffcultyNpcs[i].EventNpcID == _selectedNpcId)
			{
				return selectedDiffcultyNpcs[i + 1].EventNpcID;
			}
		}

		return 0;
	}

	public void OnFinishedAllSequences()
	{
		// Acts only after an unlock: it moves focus to the unlocked opponent and clears the
		// sequence so it plays once.
		if(seqUnlockNpcId != 0)
		{
			seqNextNpcId = seqUnlockNpcId;
			seqFirstClearNpcId = 0;
			seqUnlockNpcId = 0;
		}
	}

    /// <summary>
    /// 선택한 이벤트 리그 정보 확인
    /// </summary>
    /// <returns></returns>
    public bool CheckSelectedEventLeague()
    {
        // True only while UTC now lies between the event's start and end dates, both inclusive.
        if(_selectedEventLeague != null)
        {
            DateTime now = CommonUtil.UTCNow;
            if (_selectedEventLeague.EventStartDate <= now && _selectedEventLeague.EventEndDate >= now)
                return true;
        }

        // Otherwise it shows an out-of-date popup whose confirm action reloads league data and
        // returns to match mode selection.
        UIPopupUtil.ShowCommonPopup(
            StringTable.Instance.GetItem("Popup_OutOfDate_EventLeague_Title"),
            StringTable.Instance.GetItem("Popup_OutOfDate_EventLeague_Desc"),
            true,
            GotoSelectMatchMode
            );

        return false;
    }

    private void GotoSelectMatchMode()
    {
        RequestEventLeagueInfo(
            (MaldivesResult result) =>
            {
                // Navigation happens whether the reload succeeded or failed.
                GameManager.instance.Goto("SelectMatchMode");
            }
            );
    }

    public void RequestEventLeagueInfo(Action<MaldivesResult> onCallback = null)
    {
        // Reduces the full league reply to just the result, for callers that only need to know
        // about success.
        GetEventLeague
            (
                (MaldivesResult result, EventLeagueInfo event_info, List<EventLeagueDifficultyInfo> difficulty_info, List<EventLeagueNpc> npc_info, List<EventLeagueProgress> progress_info) =>
                {
                    if (onCallback != null)
                    {
                        onCallback(result);
                    }
                }
            );
    }


	// 이벤트 리그 요청

	private void GetEventLeague(EventLeagueService.OnGetEventLeague onResult)
	{
		// 이벤트 리그 정보 요청
		EventLeagueService.GetEventLeague(
			(MaldivesResult result, EventLeagueInfo event_info, List<EventLeagueDifficultyInfo> difficulty_info, List<EventLeagueNpc> npc_info, List<EventLeagueProgress> progress_info) =>{
				// Every reload, successful or not, drops the chosen difficulty, so
				// SelectDifficulty must run again.
				if (result.isSuccess == true)
				{
					_eventLeague = new EventLeague(event_info, difficulty_info, npc_info);
					_eventProgress = progress_info;
					_selectedDiffculty = null;
				}
				else
				{
					_eventLeague = null;
					_eventProgress = null;
					_selectedDiffculty = null;
				}

				if (onResult != null)
				{
					// The raw reply is passed on after the cache is updated, so callbacks see the
					// new state.
					onResult(result, event_info, difficulty_info, npc_info, progress_info);
				}
			});
	}

}

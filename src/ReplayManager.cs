/*
 * Records gameplay actions into a ReplayVideo during live matches and plays a loaded replay back
 * by feeding its events into the game at their recorded times. While recording, gameplay code
 * calls AddEventListener, which timestamps each action for the acting member; OnStopRecord then
 * saves the tape to a .replay file. For playback, LoadReplayData or LoadReplay fills the player
 * profiles, hands the event list to the sync system and switches to ReplayWaitMode. OnStartReplay
 * then sets the state to Replay so Update starts dispatching events. During playback,
 * _currentFrame, _megapunchFrame and the pause flag are shared by Update and the OnSync callbacks.
 * Popups and a server call let the viewer report the opponent of the logged match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Marlboro.Replay;
using Marlboro.MatchRound;
using Marlboro.Clan;
using Marlboro.StringTable;

using SevenZip;
using MaldivesUnity;
using MaldivesUnity.Util;

using UnityEngine.SceneManagement;

using LitJson;

public class ReplayManager : MonoSingleton<ReplayManager> {

	#region inspector value

	/// <summary>
	/// AddEventListener records only when the current match type appears in this array, so an empty
	/// array turns recording off.
	/// </summary>
	[SerializeField]
	private MatchType[] _possibleGameType;

	// 실시간 동기화 로직 >>>
	[SerializeField]
	private ReplaySyncSystem _replaySystem;
	// 이벤트 호출 로직 >>>
	[SerializeField]
	private ReplayCommand _replayCommand;
	// 공격 시점의 오차범위
	[SerializeField]
	private float _epsilon = 0.1654f;
	// 히트 시작 시간 != megaPunchBeginTime
	[SerializeField]
	private float _hitBeginTime = 0.4f;
	#endregion

	#region private value
	/// <summary>
	/// The recorded tape and the played tape are separate objects, so recording never overwrites a
	/// loaded replay.
	/// </summary>
	private ReplayVideo _currentRecord = new ReplayVideo();
	private ReplayVideo _currentReplay = new ReplayVideo();
	/// <summary>
	/// The match log is kept here for reporting; the clan overload of LoadReplayData edits this
	/// object in place.
	/// </summary>
	private MatchLogItem _currentLogItem = new MatchLogItem();

	/// <summary>
	/// Index of the next event in currentReplayList that Update will dispatch.
	/// </summary>
	private int _currentFrame;
	/// <summary>
	/// IsLastEventDown looks at the event right after this index.
	/// </summary>
	private int _megapunchFrame;

	/// <summary>
	/// Passed to GameManager.Resume when a report or notice popup closes; CheckCrackUserReport sets
	/// it.
	/// </summary>
	private bool _resumeCount = true;
	/// <summary>
	/// Manual pause flag; the updatePause getter ORs it with the mega punch checks.
	/// </summary>
	private bool _updatePause;
	private bool _isEndGame;
	#endregion

	#region property
	public bool isEndGame
	{
		get
		{
			return _isEndGame;
		}
		set
		{
			_isEndGame = value;
		}
	}

	/// <summary>
	/// Each value maps to one popup in CheckShowPopup.
	/// </summary>
	private enum ePopupType
	{
		SERVER_LOAD_FAILED,
		SERVER_REPORT_SUCCESS,
		SERVER_REPORT_FAILED,
		CLIENT_REPORT_ERROR,
		CLIENT_REPORT_GUIDE
	}
	// 리플레이 이전 게임모드 저장.
	public GameType PreGameType { get; set; }
	public static bool isCaptureMode { get; set; }

	#region FRAME SETTING
	public int currentFrame
	{
		get { return _currentFrame; }
		set { _currentFrame = value; }
	}

	public int megapunchFrame
	{
		get { return _megapunchFrame; }
		set { _megapunchFrame = value; }
	}

	/// <summary>
	/// Fire time of the last dispatched event (currentFrame - 1); returns 0 when that index is at
	/// or past the list end.
	/// </summary>
	private float currentFireTime
	{
		get
		{
			if (currentReplayList.Count <= currentFrame - 1)
			{
				return 0f;
			}
			return currentReplayList[currentFrame - 1].FireTime;
		}
	}
	#endregion 

	#region SPEED SETTING
	/// <summary>
	/// Index into the replay speed tables read by GetGameSpeed and GetShowSpeed; starting or
	/// stopping a record or replay resets it to 0.
	/// </summary>
	public int currentAccessTime { get; set; }
	#endregion

	public MatchLogItem currentLogItem { get { return _currentLogItem; } }

	private eVideoState currentVideoState { get; set; }

	/// <summary>
	/// Null when no tape is loaded or the tape has no action list.
	/// </summary>
	public List<ReplayEvent> currentReplayList
	{
		get
		{
			if (_currentReplay == null || _currentReplay.ActionList == null)
			{
				return null;
			}
			return _currentReplay.ActionList;
		}
	}

	public List<ReplayEvent> currentRecordList
	{
		get
		{
			if (_currentRecord == null || _currentRecord.ActionList == null)
			{
				return null;
			}
			return _currentRecord.ActionList;
		}
	}

	public ReplayVideo currentRecord
	{
		get
		{
			if (_currentRecord == null)
			{
				return null;
			}
			return _currentRecord;
		}
	}

	#region IS STATE
	public bool recording
	{
		get { return currentVideoState == eVideoState.Record; }
	}

	public bool replaying
	{
		get { return currentVideoState == eVideoState.Replay; }
	}
	#endregion
	/// <value><c>true</c> if update pause; otherwise, <c>false</c>.</value>
	public bool updatePause
	{
		get { 
			Character p = GameManager.player;
			Character e = GameManager.enemy;

			return (p.isPlayingMegaPunch && !p.superArmorSkill.active) || ( e.isPlayingMegaPunch && !e.superArmorSkill.active ) || _updatePause; 
		}
		set { _updatePause = value; }
	}

	public float hitBeginTime
	{
		get { return _hitBeginTime; }
	}
	#endregion

	#region public method
	/// <summary>
	/// Resets frame counters, speed index and state, then initializes the sync and command
	/// subsystems only if they are assigned.
	/// </summary>
	public override void Init ()
	{
		base.Init ();

		currentAccessTime = 0;
		currentVideoState = eVideoState.None;
		currentFrame = 0;
		megapunchFrame = 0;
		updatePause = false;

		if (_replaySystem != null)
		{
			_replaySystem.Initialize();
		}

		if (_replayCommand != null)
		{
			_replayCommand.Initialize();
		}
	}

	public override void OnReset ()
	{
		if (_replaySystem != null)
		{
			_replaySystem.OnReset();
		}

		if (_replayCommand != null)
		{
			_replayCommand.OnReset();
		}
	}

	/// <summary>
	/// Runs only while replaying, and then only if a round is in progress or the down count has
	/// reached 10. It dispatches at most one event per call, so events due at the same moment go
	/// out on successive frames. While paused, the round clock is held at the last dispatched
	/// event's fire time.
	/// </summary>
	public void Update()
	{
		if (!(GameManager.instance.downCount >= 10.0f && replaying) && (!GameManager.rounding || !replaying))
		{
			return;
		}

		if (currentFrame >= currentReplayList.Count)
		{
			return;
		}
				
		if (updatePause)
		{
			GameTime.ContorlRoundTime(currentFireTime);
			return;
		}

		ReplayEvent replayEvent = currentReplayList[currentFrame];
		if (isEqual(replayEvent.FireTime, GameTime.totalRoundTime))
		{
			OnCallFunction(replayEvent);
			currentFrame++;
		}
	}

	/// <summary>
	/// StopAllCoroutines also stops a replay download that this component started and that is still
	/// pending.
	/// </summary>
	public void OnEndReplay()
	{
		currentVideoState = eVideoState.None;
		currentAccessTime = 0;

		updatePause = false;

		isCaptureMode = false;
		PreGameType = GameType.Invalid;

		SequenceManager.Reset();
		StopAllCoroutines();
	}

	/// <summary>
	/// The match type is set before the counters reset. The tape itself is not loaded here, so
	/// LoadReplay must have set _currentReplay beforehand.
	/// </summary>
	public void OnStartReplay(MatchType matchType)
	{
		GameManager.instance.SetMatchType(matchType);

		currentVideoState = eVideoState.Replay;
		currentAccessTime = 0;
		currentFrame = 0;
		megapunchFrame = 0;
		updatePause = false;
		_isEndGame = false;
		  
		OnReset();
	}

	/// <summary>
	/// Creates the action list on the first recording and clears earlier events, then writes both
	/// actor profiles into the tape.
	/// </summary>
	public void OnStartRecord()
	{
		if (currentRecordList == null)
		{
			currentRecord.ActionList = new List<ReplayEvent>();
		}

		currentRecordList.Clear();

		currentVideoState = eVideoState.Record;
		currentAccessTime = 0;
		
		WriteUserProfile();
	}

	/// <summary>
	/// The file name is the Player1 user name (or "unknown") plus the local long time string with
	/// colons replaced by underscores; for example, 10:15:30 becomes nick_10_15_30.replay.
	/// </summary>
	public void OnStopRecord()
	{
		currentVideoState = eVideoState.None;

		string nick = "unknown";
		string time = CommonUtil.UTCNow.ToLocalTime().ToLongTimeString().Replace(':','_');

		nick = currentRecord.Player1 != null ? currentRecord.Player1.UserName : nick;

		string fileName = string.Concat(nick, "_", time, ".replay");
		ReplayVideo.SaveReplayFile(fileName, currentRecord);
	}

	public void OnCallFunction(ReplayEvent eventData)
	{
		if (_replayCommand != null)
		{
			_replayCommand.OnCallFunction(eventData);
		}
	}
	#endregion

	#region Load Replay Data
	/// <summary>
	/// A null log item returns at once, and the callback is never called. Otherwise the log item is
	/// stored for reporting, and the replay is downloaded from its Replay_Url.
	/// </summary>
	public void LoadReplayData(MatchLogItem logItem, ReplayService.OnRequestReplay resultCallback = null)
	{
		if (logItem == null)
		{
			return;
		}

		_currentLogItem = logItem;
		LoadReplay(logItem.Replay_Url , resultCallback);
	}

	/// <summary>
	/// Copies the match index, mode and reported flag into the shared log item so a later report
	/// uses them. It starts no download.
	/// </summary>
	public void LoadReplayData(ClanWarBattleInfo clanInfo, eModeType type, ReplayService.OnRequestReplay resultCallback)
	{
		if (clanInfo == null)
		{
			return;
		}

		_currentLogItem.MATCH_SN = clanInfo.MatchIdx;
		_currentLogItem.MODE_TYPE = type;
		_currentLogItem.IS_REPORTED = clanInfo.IsReported;
	}
		
	/// <summary>
	/// Static coroutine that waits for the request. On success it parses the response text as
	/// replay JSON and discards the GUID. On error it builds a CLIENT error with code 0 and logs
	/// the error to Crashlytics. The callback runs in both cases, with a null video on failure,
	/// before the WWW is disposed.
	/// </summary>
	public static IEnumerator LoadReplayDataByAWS(string request_s3_url, ReplayService.OnRequestReplay callback)
	{
		using(WWW www = new WWW(request_s3_url))
		{
			yield return www;

			MaldivesResult result = null;
			ReplayVideo video = null;
			
			if (string.IsNullOrEmpty(www.error))
			{
				string GUID = null;
				video = ReplayVideo.LoadReplayJson(www.text, out GUID);
				result = MaldivesResult.CreateSuccess();
			}
			else 
			{
				result = MaldivesResult.CreateError(
					MaldivesResult.ErrorLevel.ERROR, 
					MaldivesResult.ErrorTag.CLIENT, 
					0);

				Fabric.Crashlytics.Crashlytics.RecordCustomException("Load Replay Data (AWS)", www.error, string.Empty);
			}

			if (callback != null)
			{
				callback(result, video);
			}
		}
	}
	#endregion

	// server : request replay file url 
	private void LoadReplay(string request_s3_url, ReplayService.OnRequestReplay resultCallback = null)
	{
		// 게임 모드 변경 전 저장.
		PreGameType = GameManager.instance.curGameMode.ModeId;

		// On success, the tape is stored and profiles and sync events are set before the mode
		// change, because SetUserData reads the mode that is current at that moment. The external
		// callback runs after either branch.
		StartCoroutine(ReplayManager.LoadReplayDataByAWS(request_s3_url, 
		(MaldivesResult result, ReplayVideo videoTape) =>
		{
			// 1. 비동기 바이너리 파일을 다운로드 한다.
			// 2. 다운로드 된 파일을 압축 해제한다.
			// 3. 유저 데이터 쓴다.
			// 4. 이벤트 데이터를 등록한다.
			if (result.isSuccess)
			{
				_currentReplay = videoTape;
				SetUserData(videoTape);
				SetEventData(videoTape.ActionList);

				GameManager.instance.ChangeGameMode(GameType.ReplayWaitMode);
				UIPopupManager.instance.ClosePopup();

				LogManager.instance.UserAction(LogBase.ActionName.REPLAY_VIEW_SUCCESS);
			}
			else
			{
				LogManager.instance.UserAction(LogBase.ActionName.REPLAY_VIEW_FAIL);
				CheckShowPopup(ePopupType.SERVER_LOAD_FAILED);
			}

			// 리플레이 파일 로드 결과 콜백
			if (resultCallback != null)
			{
				resultCallback(result, videoTape);
			}
		}));
	}

	/// <summary>
	/// Synchronous path for an in-memory tape. It does the same setup as a successful download but
	/// closes no popup and logs no user action.
	/// </summary>
	public void LoadReplay( ReplayVideo videoTape )
	{
		// 게임 모드 변경 전 저장.
		PreGameType = GameManager.instance.curGameMode.ModeId;

		_currentReplay = videoTape;
		SetUserData(videoTape);
		SetEventData(videoTape.ActionList);

		GameManager.instance.ChangeGameMode(GameType.ReplayWaitMode);
	}

	#region Server Actions
	/// <summary>
	/// On success, the server's remaining report count is stored and the log item is marked
	/// reported, so any later CheckCrackUserReport shows the report-impossible notice.
	/// </summary>
	private void CrackUserReport()
	{
		if (_currentLogItem == null)
		{
			return;
		}

		ReplayService.instance.ReportCrackUser(_currentLogItem.TARGET_MEMBER_IDX, _currentLogItem.MATCH_SN, _currentLogItem.MODE_TYPE, 
		                                       (MaldivesResult result, byte reportCount) => 
		{
			if (result.isSuccess)
			{
				PCDataManager.instance.CrackerReportCount = reportCount;
				_currentLogItem.IS_REPORTED = true;

				// 신고 성공시 팝업 노출
				CheckShowPopup(ePopupType.SERVER_REPORT_SUCCESS);
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}
	#endregion

	#region private method
	/// <summary>
	/// Backs up the current profile first. In ClanExhibitionMode the side that is a clan member
	/// becomes the player profile; in every other mode, Player2 is the player and Player1 is the
	/// target.
	/// </summary>
	private void SetUserData(ReplayVideo replayVideo)
	{
		ReplayService.BackUpUserProfile();

		if (GameManager.instance.curGameMode.ModeId == GameType.ClanExhibitionMode)
		{
			bool isPlayerAlly = ClanManager.instance.IsClanMember(replayVideo.Player1.MemberIdx);

			ReplayService.matchPlayerProfile = isPlayerAlly? replayVideo.Player1 : replayVideo.Player2;
			ReplayService.matchTargetProfile = isPlayerAlly? replayVideo.Player2 : replayVideo.Player1;
		}
		else
		{
			ReplayService.matchPlayerProfile = replayVideo.Player2;
			ReplayService.matchTargetProfile = replayVideo.Player1;
		}
	}

	/// <summary>
	/// Hands the full event list to the sync system, which holds it for HitAttackResult and the
	/// other sync calls.
	/// </summary>
	private void SetEventData(List<ReplayEvent> eventList)
	{
		// SYNC 이벤트 선별.
		if (_replaySystem != null)
		{
			_replaySystem.InitLoadData(eventList);
		}
	}


	/// <summary>
	/// A MegaPunch result always counts as an exception. Any other event counts only if it is still
	/// queued in the acting character's sync events.
	/// </summary>
	public bool CheckEventException(ReplayEvent eventData, AttackResultType type)
	{
		// 특이한 경우 메가 강펀치는 실시간 처리에서 예외한다.
		if (type.Equals(AttackResultType.MegaPunch))
		{
			return true;
		}

		// 추가된 예외처리 순서에따른 피격시점 변동 경우
		Queue<ReplayEvent> list = _replaySystem.GetSyncEvents(GetCharacter(eventData.ActionPlayer));
		if (list == null || list.Count == 0)
		{
			return false;
		}

		return list.Contains(eventData);
	}

	/// <summary>
	/// If there is no log item or it is already reported, this shows a notice. Otherwise it stores
	/// the resume flag and shows either the zero-chances notice or the guide popup, whose confirm
	/// button sends the report.
	/// </summary>
	public void CheckCrackUserReport(bool resumeCount = true)
	{
		if (_currentLogItem == null || _currentLogItem.IS_REPORTED)
		{
			// 로그 데이터가 없거나 리플레이 신고가 완료되었을 때 팝업 노출
			CheckShowPopup(ePopupType.SERVER_REPORT_FAILED);
			return;
		}

		_resumeCount = resumeCount;
		if (PCDataManager.instance.CrackerReportCount <= 0)
		{
			// 리플레이 신고 잔여 횟수 체크
			CheckShowPopup(ePopupType.CLIENT_REPORT_ERROR);
		}
		else
		{
			CheckShowPopup(ePopupType.CLIENT_REPORT_GUIDE);
		}
	}

	/// <summary>
	/// Rebuilds the player profile. Actors are written only when a target profile has already been
	/// set, so the tape is left without actors if the target is null.
	/// </summary>
	public void WriteUserProfile()
	{
		ReplayService.matchPlayerProfile = ReplayService.MakePlayerProfile();
		if (ReplayService.matchPlayerProfile == null || ReplayService.matchTargetProfile == null)
		{
			return;
		}

		currentRecord.WriteActor(ReplayService.matchPlayerProfile, ReplayService.matchTargetProfile);
	}

	/// <summary>
	/// Ignored unless recording and the match type is allowed. Each event stores the member index
	/// and a time that depends on the action type.
	/// </summary>
	public void AddEventListener(Character character, ACTION_TYPE action_type, string action_param = "")
	{
		if (!recording || !isGameTypePossible())
		{
			return;
		}

		if (character == null)
		{
			return;
		}

		long member_idx = GetCharacterMemberIDX(character);
		float cur_time = GetDeltaTime(character, action_type);

		currentRecord.Record(new ReplayEvent(member_idx, action_type, action_param, cur_time));
	}

	/// <summary>
	/// Title and description keys are resolved through StringTable. Only CLIENT_REPORT_GUIDE shows
	/// the popup with a report action.
	/// </summary>
	private void CheckShowPopup(ePopupType popupType)
	{
		switch (popupType)
		{
			case ePopupType.CLIENT_REPORT_ERROR:
				ShowCommonPopup("Popup_ReplayNotifyChanceZero_Title", "Popup_ReplayNotifyChanceZero_Desc");
				break;
			case ePopupType.CLIENT_REPORT_GUIDE:
				ShowReportPopup("Popup_ReplayNotifyGuide_Title", "Popup_ReplayNotifyGuide_Desc");
				break;
			case ePopupType.SERVER_LOAD_FAILED:
				ShowCommonPopup("Popup_NoneReplayInfo_Title", "Popup_NoneReplayInfo_Desc");
				break;
			case ePopupType.SERVER_REPORT_FAILED:
				ShowCommonPopup("Popup_ReplayNotifyImpossible_Title", "Popup_ReplayNotifyImpossible_Desc");
				break;
			case ePopupType.SERVER_REPORT_SUCCESS:
				ShowCommonPopup("Popup_ReplayNotifyReceipt_Title", "Popup_ReplayNotifyReceipt_Desc");
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// The confirm action sends the report; the other action resumes the game with _resumeCount.
	/// </summary>
	private void ShowReportPopup(string title, string message)
	{
		UIPopupUtil.ShowCrackerReportPopup(
			StringTable.Instance.GetItem(title),
			StringTable.Instance.GetItem(message),
			() => { CrackUserReport(); },
			() => { GameManager.instance.Resume(_resumeCount); });
	}

	private void ShowCommonPopup(string title, string message)
	{
		UIPopupUtil.ShowCommonPopup(
			StringTable.Instance.GetItem(title), 
			StringTable.Instance.GetItem(message), true,
			() => { GameManager.instance.Resume(_resumeCount); });
	}

	/// <summary>
	/// The local player maps to its own member index; any other character maps to the searched
	/// opponent's index.
	/// </summary>
	private long GetCharacterMemberIDX(Character character)
	{
		if (GameManager.IsPlayer(character))
		{
			return PCDataManager.instance.MEMBER_IDX;
		}
		return GameManager.instance.searchedData.memberIdx;
	}

	/// <summary>
	/// Most actions store the round time. downcount stores the current down count. standup stores 0
	/// after a clean KO, and otherwise RecoveryTime + 3.
	/// </summary>
	private float GetDeltaTime(Character character, ACTION_TYPE action_type)
	{
		float cur_time = GameTime.totalRoundTime;

		switch (action_type)
		{
		case ACTION_TYPE.downcount:
			cur_time = GameManager.instance.downCount;
			break;
		case ACTION_TYPE.standup:
			cur_time = GameManager.instance.isCleanKO? 0 : Constants.DownRecovery.RecoveryTime + 3f;
			break;
		default:
			break;
		}

		return cur_time;
	}

	#endregion
	#region SPEED Controll
	/// <summary>
	/// An index past the table end falls back to 1.0; for a 3-entry table, currentAccessTime 3
	/// gives 1.0.
	/// </summary>
	public float GetGameSpeed()
	{
		if (Constants.instance._replayGameSpeed.Length <= currentAccessTime)
		{
			return 1.0f;
		}

		return Constants.instance._replayGameSpeed[currentAccessTime];
	}

	public float GetShowSpeed()
	{
		if (Constants.instance._replayShowSpeed.Length <= currentAccessTime)
		{
			return 1.0f;
		}
		
		return Constants.instance._replayShowSpeed[currentAccessTime];
	}

	#endregion

	#region ReplaySync 
	public void HitAttackEvade(Character character)
	{
		_replaySystem.HitAttackEvade(character);
	}

	/// <summary>
	/// The sync system chooses the recorded result, and FakeAttackResult applies it instead of
	/// resolving the hit live.
	/// </summary>
	public void HitAttackResult(Character character)
	{
		Character opponent = GameManager.GetOpponent(character);
		AttackResult attackResult = _replaySystem.HitAttackResult(character, opponent);

		GameManager.instance.FakeAttackResult(character, opponent, attackResult);
	}

	/// <summary>
	/// Any member index other than the player profile's maps to the enemy.
	/// </summary>
	public Character GetCharacter(long memberIdx)
	{
		return memberIdx == ReplayService.matchPlayerProfile.MemberIdx ? GameManager.player : GameManager.enemy;
	}

	public bool IsAttackResult(Character character)
	{
		return _replaySystem.GetSyncEvents(character).Count > 0;
	}
	#endregion

	/// <summary>
	/// Linear scan of the allowed match types.
	/// </summary>
	private bool isGameTypePossible()
	{
		MatchType currentMatchType = GameManager.instance.matchType;

		for (int i = 0; i < _possibleGameType.Length; ++i)
		{
			if (currentMatchType == _possibleGameType[i])
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// True whenever x is no more than _epsilon above y, including every x below y.
	/// </summary>
	private bool isEqual(float x, float y)
	{
		return x <= y + _epsilon;
	}

	/// <summary>
	/// Returns false while the character still has sync events queued. Otherwise it checks whether
	/// the event after the mega punch is a down; for megapunchFrame 7, index 8 is read, and the
	/// list needs at least 9 events.
	/// </summary>
	public bool IsLastEventDown(Character character)
	{
		if (_replaySystem == null || _replaySystem.GetSyncEvents(character).Count > 0)
		{
			return false;
		}

		int nextIndex = megapunchFrame + 1;

		if (currentReplayList.Count <= nextIndex)
		{
			return false;
		}

		return currentReplayList[nextIndex].ActionType == ACTION_TYPE.down;
	}

	/// <summary>
	/// Down, break time, game result and round end each clear the manual pause before forwarding to
	/// the sync system.
	/// </summary>
	public void OnSyncDownEvent()
	{
		updatePause = false;
		if (_replaySystem != null)
		{
			_replaySystem.OnSyncDownEvent();
		}
	}

	public void OnSyncBreakTime()
	{
		updatePause = false;

		if (_replaySystem != null)
		{
			_replaySystem.OnSyncBreakTime();
		}
	}

	public void OnSyncGameResult()
	{
		updatePause = false;

		if (_replaySystem != null)
		{
			_replaySystem.OnSyncGameResult();
		}
	}

	public void OnSyncRoundEnd()
	{
		updatePause = false;

		if (_replaySystem != null)
		{
			_replaySystem.OnSyncRoundEnd();
		}
	}

	/// <summary>
	/// Sets the manual pause, so Update holds the round clock until a later sync call clears it.
	/// </summary>
	public void OnSyncMegaPunch()
	{
		updatePause = true;

		if (_replaySystem != null)
		{
			_replaySystem.OnSyncMegaPunch();
		}
	}

	/// <summary>
	/// Leaves the manual pause flag as OnSyncMegaPunch set it.
	/// </summary>
	public void OnSyncMegaPunchEnd()
	{
		if (_replaySystem != null)
		{
			_replaySystem.OnSyncMegaPunchEnd();
		}
	}

	public void OnWakeUpEffect(bool isPlayer)
	{
		if (_replaySystem != null)
		{
			_replaySystem.OnWakeUpEffect(isPlayer);
		}
	}
}

/*
 * Runs one tutorial prefab at a time and steps it through that prefab's TutorialQueue. While a
 * tutorial runs, the manager gates input options, and afterwards it restores game systems.
 * ShowLocalTutorial loads a prefab by name, attaches it under this object and calls Next. Next
 * advances the queue until it runs out, then routes to OnTutorialEnd, and Stop tears everything
 * down and restores skills, AI and input. While a popup or another tutorial is up, one name waits
 * in reservationTutorial and a coroutine shows it once the screen is free. Init supplies
 * tutorialProgressList, which Show, TutorialStatComplete and IsTutorialClear search by tutorial
 * ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Marlboro.Constants;
using Marlboro.Tutorial;
using Marlboro.Rewards;
using MaldivesUnity;
using Marlboro.Xml;
using Marlboro.GameCustomData;

[System.Obsolete("IntroTutorialManager, OutGameTutorialManager 로 나눠서 사용합니다.")]
public class TutorialManager : MonoSingleton<TutorialManager>
{

	/// <summary>
	/// The attached tutorial prefab. Non-null makes isTutorial true and keeps
	/// WaitReservationTutorial waiting.
	/// </summary>
	GameObject currentTutorial;

	TutorialQueue currentTutorialQueue = null;

	/// <summary>
	/// Set by Show and cleared only by OnReset, not by Stop.
	/// </summary>
	TutorialData currentTutorialData = null;

	/// <summary>
	/// 가차 테이블 cache
	/// </summary>
	int[] gachaIdxTable = null;

	/// <summary>
	/// Recorded by ShowLocalTutorial after the first step has started, and emptied by Stop and
	/// OnReset.
	/// </summary>
	[HideInInspector]
	public string currentTutorialName { get; private set; }
	/// <summary>
	/// Holds at most one pending name. Further requests made while it is set are dropped, and
	/// WaitReservationTutorial empties it after showing it.
	/// </summary>
	public string reservationTutorial { get; private set; }
	
	/// <summary>
	/// Constant false, so GetAdvanceRewards and Show return at their first check, and
	/// IsTutorialClear counts any existing progress entry as cleared.
	/// </summary>
	public static bool Use { get { return false; } }

	public int[] GachaIdxTable
	{
		get
		{
			// Built on first read. Once assigned, even an empty array stays cached, so the table
			// is parsed only once.
			if (gachaIdxTable == null)
				InitGachaIdxTable();

			return gachaIdxTable;
		}

		private set { gachaIdxTable = value; }
	}

	/// <summary>
	/// 일시정지
	/// </summary>
	[HideInInspector]
	public bool isPaused = false;

	/// <summary>
	/// 대기중인 튜토리얼 여부
	/// </summary>
	[HideInInspector]
	public bool isWaitReservationTutorial = false;

	/// <summary>
	/// 현재 진행중인 튜토리얼 정보 확인합니다.
	/// </summary>
	public static TutorialProgress Current { get; protected set; }

	/// <summary>
	/// 튜토리얼 응답을 기다리는 있는 요청여부
	/// </summary>
	public bool isTutorialRequest { get; protected set; }

	/// <summary>
	/// 튜토리얼 진행 여부 체크
	/// </summary>
	public bool isTutorial {
		get {
			// A pending BeginTutorial request counts as running, so ShowLocalTutorial reserves
			// instead of showing while a server reply is outstanding.
			return currentTutorial != null || isTutorialRequest == true;
		}
	}

	/// <summary>
	/// 입력 체크 여부
	/// </summary>
	public bool isCheckingInput = false;

	/// <summary>
	/// (튜토리얼 값을 주기적으로 갱신하기 떄문에 사용 부적합 - 임시) 튜토리얼이 완료되었는지 체크 합니다.
	/// </summary>
	[HideInInspector]
	public bool isAutoRemoveSequence = true;

	/// <summary>
	/// One slot per TutorialOptionType value, indexed by (int)type. The Length checks below ignore
	/// any type whose value is not below the number of enum values.
	/// </summary>
	protected TutorialOption[] tutorialOptions = new TutorialOption[System.Enum.GetValues(typeof(TutorialOptionType)).Length];

	#region TUTORIAL_NPC_OPPONENT

	/// <summary>
	/// Opponent IDs that PreProcessor passes to SelectOpponent for InGameNpc01 and InGameNpc02.
	/// </summary>
	public readonly int TutorialSelectNpc_1_ID = 1000;
	public readonly int TutorialSelectNpc_2_ID = 1001;

	#endregion

	/// <summary>
	/// Server progress entries, looked up one per tutorial ID.
	/// </summary>
	protected List<TutorialProgress> tutorialProgressList;

	#region Inspector View설정
	
	[SerializeField]
	private GameObject _UiPrefab;

	[SerializeField]
	private string _tutorialPrefabPath = "prefabs/NewTutorials/{0}";

	[SerializeField]
	private GuideTutorial _guideTutorial;

	#endregion

	void Awake()
	{

	}
	/// <summary>
	/// 옵션 초기화
	/// </summary>
	public override void Init(Intent it)
	{
		// OnReset drops the current references without destroying the instance and leaves
		// tutorialProgressList alone, so an intent without TUTORIAL_LIST keeps the previous list.
		OnReset();
		isAutoRemoveSequence = true;
        isWaitReservationTutorial = false;
	    if (it.Contains("TUTORIAL_LIST"))
	    {
	        // The as cast gives null for a value of another type, which the next check replaces
	        // with an empty list.
	        tutorialProgressList = it["TUTORIAL_LIST"] as List<TutorialProgress>;
	    }

	    if (tutorialProgressList == null)
	    {
	        tutorialProgressList = new List<TutorialProgress>();
	    }
	}

	private void InitGachaIdxTable()
	{
		string gachaTableString = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetGachaIdxTable();

		// Entries that fail int.TryParse are skipped, so "3,x,5" yields {3, 5}.
		string[] splitTable = gachaTableString.Split(',');

		if (splitTable == null) return;

		List<int> table = new List<int>();

		int num;

		foreach (string line in splitTable) {

			if (int.TryParse(line, out num)) {
				table.Add(num);
			}
		}

		gachaIdxTable = table.ToArray();
	}

	/// <summary>
	/// 현재 튜토리얼 정보를 얻어 냅니다.
	/// </summary>
	/// <param name="tutorialName"></param>
	/// <returns></returns>
	public bool CheckCurrentTutorial(string tutorialName)
	{
		return isTutorial && currentTutorialName.Equals(tutorialName);
	}

	public bool CheckCurrentTutorial(TutorialID id)
	{
		// Compares against currentTutorialData as last set by Show, while the string overload
		// compares currentTutorialName.
		return isTutorial && currentTutorialData != null && currentTutorialData.TutorialID == id;
	}

	/// <summary>
	/// These setters forward to the queue, which calls its current step without a null check, so
	/// they need a started step.
	/// </summary>
	public void SetFSMString(string name, string value)
	{
		if (currentTutorialQueue != null)
		{
			currentTutorialQueue.SetStringValue(name, value);
		}
	}

	public void SetFSMInt(string name, int value) {
		
		if (currentTutorialQueue != null) {
			currentTutorialQueue.SetIntValue(name, value);
		}
	}

	public void SetFSMBool(string name, bool value) {
		
		if (currentTutorialQueue != null) {
			currentTutorialQueue.SetBoolValue(name, value);
		}
	}

	/// <summary>
	/// 튜토리얼 선행 보상 얻기
	/// </summary>
	/// <returns></returns>
	public List<RewardItem> GetAdvanceRewards()
	{
        if (Current == null || Use == false)
            return null;

		// Guards the int-to-enum cast, so an ID from the server with no TutorialID member returns
		// null instead of being looked up.
		if (IsDefinedTutorialID(Current.TutorialID))
		{
			TutorialData data = BaseTable<TutorialID, TutorialData, TutorialContainer, TutorialTable>.Instance.GetTutorial((TutorialID)Current.TutorialID);
			if (data == null) return null;

			return data.AdvanceRewards;
		}

        return null;
	}

	public bool IsTutorialOptionActive(TutorialOptionType type)
	{
		// Outside a tutorial every option reads as active, so options only restrict input while
		// one runs. An out-of-range type also reads true.
		if (isTutorial && tutorialOptions != null)
		{
			if (tutorialOptions.Length > (int)type)
			{
				return tutorialOptions[(int)type].isActive;
			}
		}

		return true;
	}

	public void SetTutorialOption(TutorialOptionType type, bool isActive)
	{
		// Changes are ignored when no tutorial is running, and Stop sets every option back to
		// active.
		if (isTutorial && tutorialOptions != null)
		{
			if (tutorialOptions.Length > (int)type)
			{
				tutorialOptions[(int)type].isActive = isActive;
			}
		}
	}

	public void ResetTutorialOptions()
	{
		if (tutorialOptions == null) return;

		for (int i = 0, len = tutorialOptions.Length; i < len; i++)
		{
			tutorialOptions[i].isActive = true;
		}
	}

	/// <summary>
	/// FSM튜토리얼에 이벤트를 보내 진행 시키자.
	/// </summary>
	/// <param name="eventName"></param>
	public void SendEvent(string eventName)
	{
		if (currentTutorialQueue != null)
		{
			currentTutorialQueue.SendEvent(eventName);
		}
	}

	/// <summary>
	/// 튜토리얼 진행 여부 대기중인 튜토리얼을 대기 하자.
	/// </summary>
	IEnumerator WaitReservationTutorial()
	{
		//모달이 떠있다면 패스 하자
		while (currentTutorial != null
		    || UIPopupManager.instance.CurPopup != null
		)
		{
			// Polls every 0.1 seconds until no tutorial instance and no popup remain.
			yield return new WaitForSeconds(0.1f);
		}

		if (!string.IsNullOrEmpty(reservationTutorial))
		{
			// reservationTutorial is emptied only after this call, so ignoreReservation is needed
			// to pass the check that refuses the reserved name.
			ShowLocalTutorial(reservationTutorial, true);
			reservationTutorial = string.Empty;
            isWaitReservationTutorial = false;
		}

		if (UIWaitResponse.available)
			UIWaitResponse.instance.Dimmed(false, 0.47f);

		yield return null;
	}

	public bool CheckTutorial(TutorialID tutorialId)
	{
		return false;
	}

	/// <summary>
	/// 튜토리얼 재생시 선행 처리
	/// </summary>
	/// <param name="id"></param>
	void PreProcessor(TutorialID id)
	{
		// Only the two NPC tutorials need setup: each preselects its opponent before play.
		switch (id)
		{
			case TutorialID.InGameNpc01:
			    // 게임 선택 처리
                PCDataManager.instance.SelectOpponent(TutorialSelectNpc_1_ID);
				break;
			case TutorialID.InGameNpc02:
			    // 게임 선택 처리
                PCDataManager.instance.SelectOpponent(TutorialSelectNpc_2_ID);
				break;
		}
	}

	/// <summary>
	/// 외곽 튜토리얼 보여주기.
	/// </summary>
	/// <param name="id"></param>
	public bool Show(TutorialID id, System.Action _onEndCallback = null)
	{
		if (Use == false || tutorialProgressList == null)
			return false;

		TutorialData data = BaseTable<TutorialID, TutorialData, TutorialContainer, TutorialTable>.Instance.GetTutorial(id);
		if (data == null)
		{
			return false;
		}

		// Null means the server has no entry for this tutorial yet.
		TutorialProgress progress = tutorialProgressList.Find(o => o.TutorialID == (int)data.TutorialID);

		//튜토리얼 완료되면 진행시키지 않자.
		if (progress != null && progress.State == eTutorialState.Complete)
		{
			return false;
		}

        if (!CheckTutorial(data.TutorialID))
        {
            return false;
        }

		//로컬 포로그래스가 있다면 다음 튜토리얼 이므로.. 보여주자.
		if (progress != null && progress.State == eTutorialState.Progress)
		{
			Current = progress;
			this.currentTutorialData = data;
			return ShowLocalTutorial(data.PrefabName);
		}
		//진짜 처음 튜토리얼인경우..
		else
		{

			// Keeps isTutorial true until the BeginTutorial reply arrives. The reply handler
			// clears it whether or not the request succeeded.
			isTutorialRequest = true;

			TutorialService.BeginTutorial((int)data.TutorialID, delegate (MaldivesResult result, List<GameItemReward> rewardList, TutorialProgress curProgress)
			{
				isTutorialRequest = false;

				if (result.isSuccess)
				{
					if (progress == null)
					{
						// Only a tutorial with no local entry gets the server's entry added, so
						// each ID is listed once.
						tutorialProgressList.Add(curProgress);
					}

					Current = curProgress;
					this.currentTutorialData = data;
                    ShowLocalTutorial(data.PrefabName);

					// Skip tutorials are reported complete right after they start.
					if (data.Skip)
					{
						TutorialStatComplete(data.TutorialID);
					}

					if (_onEndCallback != null)
					{
						_onEndCallback();
					}
				}
			});

			// Returns true once the request is sent. A failure is visible only inside the
			// callback.
			return true;
		}
	}

	/// <summary>
	/// 튜토리얼을 보여준다.
	/// </summary>
	public bool ShowLocalTutorial(string tutorialName, bool ignoreReservation = false) {

		//현재 보려고 하는 튜토리얼과 동일하다면  패쓰 하자.
		if (CheckCurrentTutorial(tutorialName)) return false;

		// While a popup or tutorial is up, only the first name is reserved and the wait coroutine
		// is started once. Any other name is dropped and false is returned.
		if (UIPopupManager.instance.hasPopup ||
		    isTutorial) {
			if (string.IsNullOrEmpty(reservationTutorial)) {
				reservationTutorial = tutorialName;
                isWaitReservationTutorial = true;
				StartCoroutine("WaitReservationTutorial");
				return false;
			}
			return false;
		}

		// A direct call for the reserved name is refused so that it is not shown twice.
		if (!ignoreReservation &&
		    !string.IsNullOrEmpty(reservationTutorial)
		    && reservationTutorial.Equals(tutorialName)) {
			return false;
		}

		TutorialManager.instance.ShowUI();

		string path = string.Format (_tutorialPrefabPath, tutorialName);

		GameObject prefab = Resources.Load (path, typeof(GameObject)) as GameObject;

		if (prefab == null) return false;

		currentTutorial = GameObjectUtils.AttatchObject (transform, prefab, Vector3.zero);

		if (currentTutorial == null) return false;


		// The prefab root must carry TutorialQueue, or false is returned.
		currentTutorialQueue = currentTutorial.GetComponent<TutorialQueue>();

		if (currentTutorialQueue == null)
			return false;

		//처음것 부터 시작하도록..
		Next();

		// Set after Next, so the first step's OnEnter runs before this name is recorded.
		currentTutorialName = tutorialName;

		// PreProcessor uses currentTutorialData as last set by Show or cleared by OnReset.
		if (currentTutorialData != null) {
			PreProcessor (currentTutorialData.TutorialID);
		}

		return true;
	}

	/// <summary>
	/// 다음 단계로 진행
	/// </summary>
	public void Next()
	{

		if (currentTutorialQueue != null)
		{
			// Each call retires the current step and starts the next. When the queue is exhausted,
			// Next returns false and the tutorial ends.
			if (currentTutorialQueue.Next() == false)
			{
				OnTutorialEnd ();
			}
		}
	}

	void OnTutorialEnd()
	{
		HideUI();
		// In the in-game tutorial mode the match is force-ended instead of going through
		// OnCurrentTutorialEnd, unless the maximum-level tutorial is showing.
		if (GameManager.instance.CheckGameMode (GameType.InGameTutorialMode) && !CheckMaximumLvTutorial.instance.showMaximumLvTutorial) {


            GameManager.instance.ForceEndGame (true, true);
		}
		else 
		{
			OnCurrentTutorialEnd ();
		}
	}

	bool IsDefinedTutorialID(int tutorialID)
	{
		return System.Enum.IsDefined(typeof (TutorialID), tutorialID);
	}

	/// <summary>
	/// Outgame Tutorial
	/// </summary>
	void OnCurrentTutorialEnd()
	{
		// In Progress state, completion is reported first and Stop plus the panel refresh run from
		// its callback. Otherwise they run immediately.
		if (Current != null && Current.State == eTutorialState.Progress) {
			
			//튜토리얼 완료
			TutorialStatComplete ((TutorialID)Current.TutorialID
				, delegate(MaldivesResult result, Marlboro.Tutorial.TutorialData tutorialData) {
					if (result.isSuccess) {
						if (tutorialData != null) {

							// NextID로 다음 튜토리얼 체크 후 있으면, 진행 시킨다.
							TutorialData nextTutorialData = BaseTable<TutorialID, TutorialData, TutorialContainer, TutorialTable>.Instance.GetTutorial (tutorialData.NextTutorialID);

							Current = null;
							if (nextTutorialData != null) {
								Show (nextTutorialData.TutorialID);
							} 
						}
					}

					// 종료 후 처리.
					Stop ();

					MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel ("TutorialRefresh");
				}
			);
		}
		else 
		{
			// The constant table stores doubles, so the value is cast to int before it is compared
			// with the tutorial ID.
			if (Current != null && (int)BaseTable<ConstantsType, System.Double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.JtuorialIdx) == Current.TutorialID) 
			{
				UIPopupShortcut.CheckTutorialForGuestUser ();
			}

			Current = null;
			Stop();

			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel ("TutorialRefresh");
		}

		// An active guide tutorial is completed after its delay on both branches.
		if (_guideTutorial != null && _guideTutorial.isProgress) {
			StartCoroutine ("GuideTutorialComplete");
		}
	}

	/// <summary>
	/// 튜토리얼 완료 통계 처리
	/// </summary>
	public void TutorialStatComplete(TutorialID id, System.Action<MaldivesUnity.MaldivesResult, Marlboro.Tutorial.TutorialData> _onEndCallback = null)
	{
		// An undefined ID, a missing entry or an entry already Complete sends nothing, and the
		// callback then never runs. tutorialProgressList must already be set by Init.
		if (!IsDefinedTutorialID((int)id)) return;

		TutorialProgress findData = tutorialProgressList.Find(o => o.TutorialID == (int)id);
		if (findData == null || findData.State == eTutorialState.Complete)
		{
			return;
		}

		// Runs for both success and failure, passing the result through.
		TutorialService.EndTutorial((int)id, delegate(MaldivesResult result, List<TutorialProgress> progress)
		{
            Marlboro.Tutorial.TutorialData data = null;

			if(_onEndCallback != null)
			{
				_onEndCallback (result, data);
			}

		});

	}

	/// <summary>
	/// 튜토리얼을 중지한다.
	/// </summary>
	public void Stop()
	{
		// The queue ends its current step with OnExit before the prefab instance is destroyed.
		if (currentTutorialQueue != null)
		{
			currentTutorialQueue.DestoryTutorial();
			currentTutorialQueue = null;
		}

		if (currentTutorial != null)
		{
			GameObjectUtils.SafeDestroy(currentTutorial);
			currentTutorial = null;
		}
		
		isPaused = false;
		currentTutorialName = string.Empty;

		Current = null;

		ResetTutorialOptions();

		// TutorialUI 위치 다시 리셋
		if (TutorialUI.instance) TutorialUI.instance.Reset ();

		// Puts game state back to its defaults by resuming the game, ending infinite time,
		// re-enabling skills and AI, and clearing key restrictions.
		if(MonoSingleton<GameManager>.instance) {
			MonoSingleton<GameManager>.instance.Resume (false);
		}
		
		GameTime.isInfiniteTime = false;

		// 스킬 튜토리얼 비활성화시 활성화 시키기
		if (GameManager.player != null) GameManager.player.isSkillActive = true;
		if (GameManager.enemy != null) GameManager.enemy.isSkillActive = true;

		// AI 활성화
		AiManager.SetActive (true);

		GameManager.keyRestrictions = CommandID.Invalid;
		// Character input is switched on only when a round is in Rounding state, and stays off
		// with no GameManager.
		MonoSingleton<InputManager>.instance.IsCharControlInputActivation = MonoSingleton<GameManager>.instance != null && MonoSingleton<GameManager>.instance.roundSystem.roundState == RoundState.Rounding ? true : false;
	}

	// 해당 튜토리얼을 클리어 했는가?
	public bool IsTutorialClear(TutorialID id)
	{
		TutorialData data = BaseTable<TutorialID, TutorialData, TutorialContainer, TutorialTable>.Instance.GetTutorial(id);

		if (data == null) 
		{
			return false;
		}

		TutorialProgress progress = null;

		if (tutorialProgressList != null && tutorialProgressList.Count > 0) 
		{
			progress = tutorialProgressList.Find (o => o.TutorialID == (int)data.TutorialID);
		}

		if (progress == null) 
		{
			return false;
		}

		// Because Use is false, any found entry counts as cleared regardless of its state.
		if (Use == false)
		{
			return true;
		}

		return progress.State == eTutorialState.Complete;
	}


    public override void OnReset()
    {
        // Drops references only, without destroying the instance or calling Stop.
        // reservationTutorial and tutorialProgressList are left untouched.
        currentTutorial = null;
        currentTutorialData = null;
        currentTutorialQueue = null;
        currentTutorialName = string.Empty;

        Current = null;

        isCheckingInput = false;

        ResetTutorialOptions();
    }

    #region GuideTutorial

    public void GuideTutorialInit()
    {
        // The guide calls do nothing when no GuideTutorial is assigned.
        if (TutorialManager.instance == null || _guideTutorial == null)
        {
            return;
        }

        _guideTutorial.Init();
    }

    public void GuideTutorialReset()
    {
        if (TutorialManager.instance == null || _guideTutorial == null)
        {
            return;
        }

        _guideTutorial.Reset();
    }

    // 최대 레벨 달성 등으로 인해 가이드 튜토리얼을 강제 종료시킬 시 호출
    public void GuideTutorialEnd()
    {
        if (TutorialManager.instance == null || _guideTutorial == null)
        {
            return;
        }

        if (_guideTutorial.isProgress == true)
        {
            // Goes through the same end path as an exhausted queue, including ending the match in
            // the in-game mode.
            OnTutorialEnd();
        }
    }

    /// <summary>
    ///  설명: 가이드 튜토리얼 보여줌, 보여줘야 할 상황이 될 때마다 호출(결과는 GuideTutorial.cs 에서 판단)
    /// </summary>
    public void GuideTutorialShow()
    {
        // No guide tutorial is shown while a regular tutorial is running or awaiting its server
        // reply.
        if (TutorialManager.instance == null || _guideTutorial == null || isTutorial == true)
        {
            return;
        }

        _guideTutorial.Show();
    }

    #endregion

    #region TutorialUI

    public void ShowUI()
    {
        if (TutorialUI.instance == null)
        {
            // Creates the UI from _UiPrefab under the panel root when none exists. The Show call
            // below then goes through TutorialUI.instance.
            GameObject pop = GameObjectUtils.AttatchObject(MonoSingleton<UIPanelManager>.instance.PanelRoot, _UiPrefab, Vector3.zero);
        }

        if (TutorialUI.isShow == true)
        {
            return;
        }
        TutorialUI.instance.Show();
    }

    public void HideUI()
    {
        if (TutorialUI.instance == null)
        {
            return;
        }

        TutorialUI.instance.Hide();
    }

    IEnumerator GuideTutorialComplete()
    {
        if (_guideTutorial == null)
        {
            yield return null;
        }

        // Waits the shown guide tutorial's delayTime before marking it complete.
        yield return new WaitForSeconds(_guideTutorial.CurShowTutorial.delayTime);

        if (_guideTutorial != null)
        {
            _guideTutorial.TutorialComplete();
        }
    }

    #endregion
}

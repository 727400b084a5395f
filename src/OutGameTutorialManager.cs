/*
 * Decides, from table-driven trigger conditions, when to play a compulsory out-game tutorial flow
 * and when to start, end and show indicator buttons, and reports each step to the server through
 * TutorialService. Init loads the tutorial list, the cleared indicator IDs and the current
 * indicator state from the intent, and subscribes to scene-change end. On each scene change,
 * buttons are hidden, a tutorial is tried for EnterScene, and the active indicator set is
 * refreshed and checked. Successful server callbacks replace the shared list, cleared set and
 * state with the reply and raise the matching event. _endTutorialID carries the played tutorial to
 * the end callbacks.
 */
using System.Collections.Generic;
using Champion.SceneManagement;
using Marlboro;
using Marlboro.Coach;
using Marlboro.GameItem;
using Marlboro.SkillTrainingCoach;
using Marlboro.Tutorial;
using Marlboro.UserData;
using static Marlboro.UserData.PlayerTimeBox;
using Marlboro.Xml;
using MaldivesUnity;
using UnityEngine;

public class OutGameTutorialManager : MonoSingleton<OutGameTutorialManager>
{
    public string notice = "by dev 의 새로운 구현.";

    #region 모든 튜토리얼 로직

    //튜토리얼 enddID
    int _endTutorialID = 0;

    /// <summary>
    /// Activated by the Custom01 flow after its storytelling ends; its activeInHierarchy is what
    /// IsCustomTutorial reports.
    /// </summary>
    [SerializeField]
    TutorialBase _custom01;

    /// <summary>
    /// Activated directly when a Custom02 flow plays and deactivated again by EndCustom02.
    /// </summary>
    [SerializeField]
    TutorialBase _custom02;

    GameObject _isPromoterMatch;
    UIGearUpgradePanel _gearUpgradePanel;

    /// <summary>
    /// 인게임 튜토리얼 사용 여부
    /// </summary>
    public bool use
    {
        // True while the tutorial list has any entry; with an empty list, scene changes skip the
        // tutorial check.
        get { return totalTutorialList.Count != 0 ? true : false; }
    }    

    /// <summary>
    /// Registers the panel that the ProvacyGear trigger inspects; while no panel is set, that
    /// trigger never completes.
    /// </summary>
    public void SetGearUpgradePanel(UIGearUpgradePanel panel)
    {
        _gearUpgradePanel = panel;
    }

    public void SetPromoterMatchBtn(GameObject obj)
    {
        _isPromoterMatch = obj;
    }
    #endregion

    #region 인디게이터 로직        
    //인디게이터 상태
    protected IndicatorProgress currentIndicatorState = new IndicatorProgress();
    //완료인디게이터
    protected HashSet<int> clearIndicators = new HashSet<int>();
    //인디게이터 리스트
    Dictionary<int, UIIndicatorBtn> _dicIndicatorBtn = new Dictionary<int, UIIndicatorBtn>();


    /// <summary>
    /// 인디게이터 사용 여부
    /// </summary>
    public bool useIndicator
    {
        // An indicator_ID of 0 means no indicator set is active, so scene changes skip every
        // indicator step.
        get { return currentIndicatorState.indicator_ID == 0 ? false : true; }
    }

    private bool _isSceneChangeEnd = false;    

    //인디게이터 시작 Event
    public event System.Action<int> IndicatorStart;
    //인디게이터 종료 Event
    public event System.Action<int> IndicatorEnd;
    //튜토리얼 종료 Event(미션완료 퀘스트완료 등 서버에 추가 해 줘야 하는 상황 발생시)
    public event System.Action<int> TutorialEnd;

    #endregion    

    #region 모든 튜토리얼 로직
    //튜토리얼 리스트
    protected List<TutorialProgress> totalTutorialList = new List<TutorialProgress>();

    public bool IsCustomTutorial
    {
        get { return _custom01.gameObject.activeInHierarchy; }
    }

    public override void Init(Intent it)
    {
        // Keeps repeated Init calls from adding the scene-change handler more than once.
        if (_isSceneChangeEnd == false)
        {
            _isSceneChangeEnd = true;
            MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
        }

        if (it.Contains("TUTORIAL_LIST") == true)
        {
            var pisList = it["TUTORIAL_LIST"] as List<TutorialProgress>;
            // Appended rather than replaced, so entries accumulate if Init supplies the list
            // again.
            totalTutorialList.AddRange(pisList);
        }


        if (it.Contains("INDICATOR_LIST") == true)
        {
            var indicatorList = it["INDICATOR_LIST"] as List<IndicatorList>;
            SetClear(indicatorList);
        }


        if (it.Contains("CURRENT_INDICATOR_STATE") == true)
        {
            // Replaced as a whole; without this key the state already held stays in place.
            currentIndicatorState = it["CURRENT_INDICATOR_STATE"] as IndicatorProgress;
        }

      
        LogManager.instance.AddListener(this);
        MarketingToolManager.instance.AddListener(this);

        MaldivesUnity.MaldivesNotification.Instance.AddListener(this);
    }
    #endregion


    #region 이벤트
    /// <summary>
    /// Replaces the cleared indicator IDs with those in items. A null list leaves the set empty,
    /// and an ID that appears twice is stored once.
    /// </summary>
    void SetClear(List<IndicatorList> items)
    {
        clearIndicators.Clear();

        //완료 인디게이터 세팅
        if (items != null)
        {
            foreach (var item in items)
            {
                if (clearIndicators.Contains(item.indicator_ID) == true)
                {
                    continue;
                }
                clearIndicators.Add(item.indicator_ID);
            }
        }
    }

    void OnSceneChangeEnd(GameSceneData scene)
    {
        // Buttons lit for the previous state are hidden first, so only the steps below can turn
        // any on.
        this.AllDisableIndicator();

        if (this.use == true)
        {
            this.PlayTutotial(CheckTimingType.EnterScene);
        }

        if (this.useIndicator == true)
        {
            //우선은 튜토리얼 실행 하고...
            this.PlayIndicator();
            // PlayIndicator runs before the two checks so buttons match the current state.
            // StartIndicator acts only in Begin state and EndIndicator only in End state.
            this.StartIndicator(CheckTimingType.EnterScene);
            this.EndIndicator(CheckTimingType.EnterScene);
        }
    }

    public override void OnReset()
    {
        if (MonoSingleton<GameManager>.available == true)
        {
            // Removes the handler that Init added.
            MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
        }
    }

    #endregion

    #region 인디게이터 로직
    public void AddIndicatorBtn(int key, UIIndicatorBtn btn)
    {
        // A later registration under the same key replaces the earlier button, so the last one
        // registered is the one shown or hidden.
        if (_dicIndicatorBtn.ContainsKey(key) == true)
        {
            _dicIndicatorBtn[key] = btn;
        }
        else
        {
            _dicIndicatorBtn.Add(key, btn);
        }
    }

    public void RequestSetIndicator(int setID)
    {
        // On success the cleared set and state come from the reply and all buttons are hidden.
        // Nothing turns them on again until PlayIndicator runs, as on the next scene change or
        // start.
        TutorialService.SetIndicator(setID, (result, clearList, curIndicatorState) =>
        {
            if (result.isSuccess == true)
            {
                SetClear(clearList);
                currentIndicatorState = curIndicatorState;
                this.AllDisableIndicator();
            }
        });
    }


    /// <summary>
    /// 인디게이터 완료 요청
    /// </summary>
    /// <param name="completeID"></param>
    public void RequestEndIndicator(int completeID)
    {
        TutorialService.EndIndicator(completeID, (result, clearList, curIndicatorState) =>
        {
            if (result.isSuccess == true)
            {
                SetClear(clearList);
                currentIndicatorState = curIndicatorState;
                if (IndicatorEnd != null)
                {
                    // Listeners are told of the end before buttons are hidden and the follow-up
                    // start check runs.
                    IndicatorEnd(completeID);
                }
                this.AllDisableIndicator();

                //시작 트리거와 완료 트리거가 동일하면 현재 실행한 시작 트리거가 있어도 다시 실횅시켜줘야 한다..
                var tt = TutorialTable.Instance;
                // completeSetData is the set just ended; beginSetData is the set the reply made
                // current. For example, if the old set ends on EnterScene and the new one begins
                // on EnterScene, StartIndicator(EnterScene) runs now instead of waiting for the
                // next scene change.
                var completeSetData = tt.GetIndicatorSetData(completeID);
                var beginSetData = tt.GetIndicatorSetData(currentIndicatorState.indicator_ID);
                // Without table data for the new current set, the callback stops here.
                if (beginSetData == null)
                {
                    return;
                }
                for (int i = 0; i < beginSetData.BeginCheckTimingList.Count; i++)
                {
                    for (int j = 0; j < completeSetData.EndCheckTimingList.Count; j++)
                    {
                        if (completeSetData.EndCheckTimingList[j] == beginSetData.BeginCheckTimingList[i])
                        {
                            this.StartIndicator(completeSetData.EndCheckTimingList[j]);
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// 인디게이터 시작 요청
    /// </summary>
    /// <param name="startID"></param>
    public void RequestStartIndicator(int startID)
    {
        TutorialService.StartIndicator(startID, (result, clearList, curIndicatorState) =>
        {
            if (result.isSuccess == true)
            {
                SetClear(clearList);
                currentIndicatorState = curIndicatorState;
                // Buttons are refreshed from the new state before IndicatorStart is raised.
                this.PlayIndicator();
                if (IndicatorStart != null)
                {
                    IndicatorStart(startID);
                }
            }
        });
    }

    #endregion

    #region 아웃게임 튜토리얼
    /// <summary>
    /// 아웃게임에서 연동 되면 true
    /// </summary>
    /// <param name="tutorialID"></param>
    /// <returns></returns>
    public bool IsOutGameCompleteTutorial(int tutorialID)
    {
        // An ID counts as complete when it is absent from totalTutorialList, so with an empty list
        // every ID is complete; a listed ID returns false.
        for (int i = 0; i < totalTutorialList.Count; i++)
        {
            if (totalTutorialList[i].TutorialID == tutorialID)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same lookup as IsOutGameCompleteTutorial, returned as 1 for absent and 0 for listed.
    /// </summary>
    public int IsLogOutGameCompleteTutorial(int tutorialID)
    {
        for (int i = 0; i < totalTutorialList.Count; i++)
        {
            if (totalTutorialList[i].TutorialID == tutorialID)
            {
                return 0;
            }
        }
        return 1;
    }

    /// <summary>
    /// 완료 요청, 보상 요청, 연동
    /// </summary>
    /// <param name="completeID"></param>
    public void RequestEndToturial(int completeID)
    {
        // On success a non-null reply replaces the whole list, which changes what
        // IsOutGameCompleteTutorial and PlayTutotial see; a null reply keeps the old list.
        // TutorialEnd is raised only on success.
        TutorialService.EndTutorial(completeID, (result, curProgress) =>
        {
            if (result.isSuccess == true)
            {
                if (curProgress != null)
                {
                    totalTutorialList.Clear();
                    totalTutorialList.AddRange(curProgress);
                }
                if (TutorialEnd != null)
                {
                    TutorialEnd(completeID);
                }
            }
        });
    }
    #endregion

    #region IndicatorManager


    /// <summary>
    /// Sends a start request and returns true only when all of these hold: the state is Begin, the
    /// set exists in TutorialTable, type is one of its begin timings, and every begin trigger is
    /// complete. True means the request was sent, not that the server accepted it.
    /// </summary>
    public bool StartIndicator(CheckTimingType type)
    {
        //인디게이터 실행 조건 하나만 체크
        if (currentIndicatorState.State != eiNDICATORState.Begin)
        {
            return false;
        }

        var itemId = currentIndicatorState.indicator_ID;
        var tt = TutorialTable.Instance;
        var data = tt.GetIndicatorSetData(itemId);
        if (data == null)
        {
            return false;
        }

        var isContain = false;
        for (int i = 0; i < data.BeginCheckTimingList.Count; i++)
        {
            if (data.BeginCheckTimingList[i] == type)
            {
                isContain = true;
                break;
            }
        }

        if (isContain == false)
        {
            return false;
        }

        int completeIndex = 0;

        foreach (var item in data.BeginTriggerList)
        {
            var trigger = tt.GetTutorialTrigger(item);
            if (trigger == null)
            {
                continue;
            }

            if (IsCompleteTrigger(trigger.TriggerKind, trigger.TriggerValue) == true)
            {
                completeIndex++;
            }
        }

        // Triggers missing from the table are skipped but still count in BeginTriggerList.Count,
        // so they block the start. Example: three triggers, one missing and two complete, gives 2
        // != 3 and no request; an empty trigger list gives 0 == 0 and starts.
        if (data.BeginTriggerList.Count == completeIndex)
        {
            //조건 만족        
            this.RequestStartIndicator(itemId);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirror of StartIndicator for the End state, the end timings and the end triggers; it sends
    /// RequestEndIndicator when all are met.
    /// </summary>
    public bool EndIndicator(CheckTimingType type)
    {
        //인디게이터 종료 조건 하나만 체크
        if (currentIndicatorState.State != eiNDICATORState.End)
        {
            return false;
        }

        var itemId = currentIndicatorState.indicator_ID;
        var tt = TutorialTable.Instance;
        var data = tt.GetIndicatorSetData(itemId);
        if (data == null)
        {
            return false;
        }

        var isContain = false;
        foreach (var item in data.EndCheckTimingList)
        {
            if (item == type)
            {
                isContain = true;
                break;
            }
        }

        if (isContain == false)
        {
            return false;
        }

        int completeIndex = 0;

        foreach (var item in data.EndTriggerList)
        {
            var trigger = tt.GetTutorialTrigger(item);
            if (trigger == null)
            {
                continue;
            }

            if (IsCompleteTrigger(trigger.TriggerKind, trigger.TriggerValue) == true)
            {
                completeIndex++;
            }
        }

        // As in StartIndicator, a trigger missing from the table keeps the count short and
        // prevents the end request.
        if (data.EndTriggerList.Count == completeIndex)
        {
            //조건 만족       
            this.RequestEndIndicator(itemId);
            return true;
        }
        return false;
    }
    #endregion

    #region 현재 셋팅된 인디게이터 버튼 키고 끄기
    /// <summary>
    /// 모든 인게임 Indicator 버튼을 꺼준다
    /// </summary>
    public void AllDisableIndicator()
    {
        // Only hides buttons; registrations stay in the dictionary for later PlayIndicator calls.
        foreach (var item in _dicIndicatorBtn.Values)
        {
            if(item != null)
                item.SetActive(false);
        }
    }

    /// <summary>
    /// 인게임에서 인디게이터 셋을 실행 해서 씬마다 하이라키에 있는
    ///  인디게이터 버튼을 킨다
    /// </summary>
    public void PlayIndicator()
    {
        var itemId = currentIndicatorState.indicator_ID;
        var tt = TutorialTable.Instance;
        var data = tt.GetIndicatorSetData(itemId);
        // Without set data it returns before hiding anything, leaving buttons as they were.
        if (data == null)
        {
            return;
        }
        //모든 인게임 Indicator 버튼을 꺼준다
        foreach (var item in _dicIndicatorBtn.Values)
        {
            if(item != null)
                item.SetActive(false);
        }

        // In Begin state every button stays hidden; buttons are shown only in other states.
        if (currentIndicatorState.State == eiNDICATORState.Begin)
        {
            return;
        }

        //foreach문 돌리고 셋팅중인 데이터에 버튼 정보가 있으면 Active true
        foreach (var item in data.IndicatorItemList)
        {
            UIIndicatorBtn indiButton;
            // Item IDs with no registered button are ignored. A registered button is shown unless
            // the current scene is in that item's off-scene list.
            _dicIndicatorBtn.TryGetValue(item, out indiButton);

            if (indiButton != null)
            {
                indiButton.SetActive(IsIndicatorOnScene(item));
            }
        }
    }
    #endregion

    #region 아웃게임 튜토리얼 실행
    //강제 튜토리얼 씬 전환 위치에서 사용 하면 된다.
    /// <summary>
    /// 강제 튜토리얼 씬 실행
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool PlayTutotial(CheckTimingType type)
    {
        // Tutorials are tried in list order and, within each, its compulsory entries in table
        // order. The first entry whose timing equals type and whose triggers are all met decides
        // the result, and true means a flow was started.
        var tt = TutorialTable.Instance;
        List<CompulsoryTutorialData> data = new List<CompulsoryTutorialData>();

        // curtom01Index restarts at 0 on every attempt.
        curtom01Index = 0;

        for (int i = 0; i < totalTutorialList.Count; i++)
        {
            data = TutorialTable.Instance.CompulsoryGetTutorial(totalTutorialList[i].TutorialID);

            if (data == null)
            {
                continue;
            }

            // Set before any entry is tested, so if nothing plays it is left at the last tutorial
            // that had table data.
            _endTutorialID = totalTutorialList[i].TutorialID;

            foreach (var item in data)
            {
                if (item.CheckTiming != type)
                {
                    continue;
                }

                if (IsComplete(item.TriggerList) == false)
                {
                    continue;
                }

                // Entries with any other FlowKind fall through to the next entry.
                switch (item.FlowKind)
                {
                    case FlowKindType.StoryTelling:
                        // EndTutorial reports completion once the story finishes.
                        UIStorytelling.Play(item.Value, EndTutorial);
                        return true;
                    case FlowKindType.Custom01:
                        // Custom01 needs both custom UI references. If either is missing, the
                        // method returns false at once without trying later entries or tutorials.
                        if(_custom01_0 != null && _custom01_1 != null)
                        {
                            // When the story ends, EndCustomStoryTelling01 shows _custom01;
                            // EndCustom01 later hides it and reports completion.
                            UIStorytelling.Play(item.Value, EndCustomStoryTelling01);                             
                            return true;
                        }
                        return false;
                    case FlowKindType.Custom02:
                        // Custom02 has no storytelling step; EndCustom02 hides the object and
                        // reports completion.
                        _custom02.gameObject.SetActive(true);
                        return true;
                }
            }
        }

        return false;
    }

    #region Custom01
    public AddTutorialCustomUIBack _custom01_Back;
    public AddTutorialCustomUI01 _custom01_0;
    public AddTutorialCustomUI02 _custom01_1;

    public int curtom01Index = 0;

    public void EndCustomStoryTelling01()
    {
        _custom01.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reports _endTutorialID, so it relies on no later PlayTutotial call having changed that ID
    /// since this flow started.
    /// </summary>
    public void EndCustom01()
    {
        _custom01.gameObject.SetActive(false);
        RequestEndToturial(_endTutorialID);
    }
    #endregion

    #region Custom02
    public AddTutorialCustomSkillCoach _custom02_0;

    public int curtom02Index = 0;

    public void EndCustom02()
    {
        _custom02.gameObject.SetActive(false);
        RequestEndToturial(_endTutorialID);
    }
    #endregion

    /// <summary>
    /// Completion callback for StoryTelling flows.
    /// </summary>
    void EndTutorial()
    {        
        RequestEndToturial(_endTutorialID);
    }

    #region IsComplete
    /// <summary>
    /// 현재 Trigger에 속한 ID들이 만족해 있는지 체크
    /// </summary>
    /// <param name="triggerList"></param>
    /// <returns></returns>
    bool IsComplete(List<int> triggerList)
    {
        // Returns false at the first incomplete trigger. Triggers missing from the table are
        // skipped yet still counted in triggerList.Count. Example: [5, 7] with 7 missing and 5
        // complete gives 1 < 2, so false; an empty list gives 0 >= 0, so true.
        var tt = TutorialTable.Instance;
        int completeIndex = 0;
        foreach (var item in triggerList)
        {
            TutorialDataTrigger data = tt.GetTutorialTrigger(item);

            if (data != null)
            {
                if (IsCompleteTrigger(data.TriggerKind, data.TriggerValue) == true)
                {
                    completeIndex++;
                }
                else
                {
                    return false;
                }

            }
        }

        if (completeIndex >= triggerList.Count)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 각 타입에 맞는 Trigger의 Complete 체크
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    bool IsCompleteTrigger(TriggerKindType type, string value)
    {
        // Coach status is read once for the three coach-based cases; when it is null, those cases
        // give false.
        CoachStatus status = TrainingManager.instance.GetCoachStatus();
        switch (type)
        {
            case TriggerKindType.OpenSceneName:
                // value must equal the current scene name exactly.
                if (MonoSingleton<GameManager>.instance.curSceneName == value)
                {
                    return true;
                }
                break;
            case TriggerKindType.AchievementID:
                // Complete when the achievement is already rewarded or can be completed now.
                if (AchievementManager.instance.IsRewarded(int.Parse(value)) ||
                    AchievementManager.instance.CanComplete(int.Parse(value)))
                {
                    return true;
                }
                break;
            case TriggerKindType.CompleteUIInfoTab:
                // value is a minimum balance: with value "100", an SCoin of 100 or more completes.
                if (MonoSingleton<PCDataManager>.instance.SCoin >= int.Parse(value))
                {
                    return true;
                }
                break;
            case TriggerKindType.CompleteTutorial:
                // Complete when that tutorial ID is no longer in totalTutorialList.
                if (IsOutGameCompleteTutorial(int.Parse(value)) == true)
                {
                    return true;
                }
                break;
            case TriggerKindType.PromoterMatch:
                // value is not used; the result is the promoter manager's current flag.
                return MonoSingleton<PromoterMatchManager>.instance.isPromoterComplete;
            case TriggerKindType.EnterDivision_Tier:
                // The tier grade must equal value, not just reach it.
                if (MonoSingleton<DivisionLeagueManager>.instance.myTierGrade == int.Parse(value))
                {
                    return true;
                }
                break;
            case TriggerKindType.GetTimeBox:
                int boxPeriodUid = 0;
                // TryParse makes a non-numeric value give false here.
                if (int.TryParse(value, out boxPeriodUid) == true && TimeBoxService.IsExistTimeBox(boxPeriodUid) == true)
                {
                    return true;
                }
                break;
            case TriggerKindType.ProvacyGear:
                // Complete when the panel's target gear id appears in its tutorial gear list.
                if (_gearUpgradePanel != null)
                {
                    int id = _gearUpgradePanel.tutorialGearTarget.id;
                    for (int i = 0; i < _gearUpgradePanel.tutorialGearList.Count; i++)
                    {                        
                        if(_gearUpgradePanel.tutorialGearList[i].id == id)
                        {
                            return true;
                        }
                    }
                }
                break;
            case TriggerKindType.Custom01:
                // value is not used. The case completes when any owned gear has a table entry with
                // VIPCollectID above 0, and the inventory is copied into a new list before the
                // scan.
                List<GameItem> temp = new List<GameItem>(MaldivesInventory.GetItems(GameItemCategory.Gear));

                GearItem item = null;
                for (int i = 0; i < temp.Count; i++)
                {
                    item = (GearItem)temp[i];

                    if (GearItemTable.Items[item.id].VIPCollectID > 0)
                    {
                        return true;
                    }
                }
                break;
            case TriggerKindType.TrainingCoach:
                if (status == null)
                {
                    break;
                }
                // Complete once a Playing or Complet task has reached its end time.
                if (status.TaskState == eTaskType.Playing || status.TaskState == eTaskType.Complet)
                {
                    if (Constants.UTCNow >= status.useEndTime)
                        return true;
                }
                break;
            case TriggerKindType.RemainingTraining:
                if (status == null)
                {
                    break;
                }
                // Complete while a task is still running and its remaining time is within value
                // seconds. Example: value "60" with 45 seconds left gives true; with 90 seconds
                // left, false.
                if (status.TaskState == eTaskType.Playing && Constants.UTCNow < status.useEndTime)
                {
                    if (status.GetRemainTime().TotalSeconds <= int.Parse(value))
                    {
                        return true;
                    }
                }
                break;
            case TriggerKindType.CoachTrainingCompleteCurrent:
                if (status == null)
                {
                    break;
                }
                // Complete when no task runs and the current training ID is below the maximum for
                // the coach's current level.
                if (status.TaskState == eTaskType.None && status.currentTrainingID < SkillTrainingCoachTable.Items[status.CurrentLevel].MaxTrainingID)
                {
                    return true;
                }
                break;
            case TriggerKindType.AchievementBoxComplete:
                if (TimeBoxService.TimeBoxData == null)
                {
                    break;
                }

                
                List<TimeBoxData> dataList = TimeBoxService.TimeBoxData.GetTimeBoxList();

                for (int i = 0; i < dataList.Count; i++)
                {
                    // Complete as soon as any time box has box_state 2.
                    if (dataList[i].box_state == 2)
                    {
                        return true;
                    }
                }
                break;
            case TriggerKindType.VehicleAchievementBoxComplete:
                if (TimeBoxService.TimeBoxData == null)
                {
                    break;
                }

                int vehicleRetainCnt = MonoSingleton<PCDataManager>.instance.GetRetainCount(Marlboro.SuperRich.eSuperRichType.Vehicle);
                // Example: 3 retained vehicles and a vehicle_use_cnt of 1 leave 2, so true; equal
                // counts give 0 and false.
                int remainCnt = vehicleRetainCnt - TimeBoxService.TimeBoxData.vehicle_use_cnt;
                if (remainCnt > 0)
                {
                    return true;
                }
                break;            
            case TriggerKindType.SelectiveOpenWheel:
                if (TimeBoxService.TimeBoxData == null)
                {
                    return false;
                }

                // Complete when the wheel use count is above 0.
                int wheelCount = TimeBoxService.GetWheelUseCount();
                if (wheelCount > 0)
                {
                    return true;
                }
                break;
        }
        // Trigger kinds without a case never complete.
        return false;
    }
    #endregion

    /// <summary>
    /// An indicator is defined in the IndicatorOffSceneList should not be played in the specific scene.
    /// </summary>
    /// <param name="indicatorID"></param>
    /// <returns></returns>
    bool IsIndicatorOnScene(int indicatorID)
    {
        var tt = TutorialTable.Instance;
        var data = tt.GetIndicatorItemData(indicatorID);

        var sceneName = GameManager.instance.curSceneName;
        // Case-sensitive ordinal match of the current scene name against the item's off-scene
        // list; any match keeps the button hidden.
        foreach (var item in data.IndicatorOffSceneList)
        {
            if (string.Equals(sceneName, item) == true)
            {
                return false;
            }
        }
        return true;
    }




    #endregion


        
   
    /// <summary>
    /// 완료된 인디게이터 인지 체크
    /// </summary>    
    public bool IsCompleteIndicator(int setId)
    {
        // Reflects the cleared set from Init or from the last successful server reply.
        if(clearIndicators != null)
        {
            return clearIndicators.Contains(setId);
        }
        return false;
    }

    private enum CUSTUM_STATE
    {
        PLAY_MAKER_01 = 0,
    }
}

/*
 * Drives the tutorial overlay. It blocks the screen with a dimming sprite and lifts chosen widgets
 * of another panel or popup above that blocker by giving them UIPanel depths just over the
 * tutorial's own. Every change Restrictions makes is recorded in restrictionsUI or ignoreUI, and
 * RestoreDepth replays those records to put depths, colliders and scroll settings back. A
 * restriction therefore has to be followed by RestoreDepth, OnRestrictionRelease, ClearTooltip or
 * Reset. Gesture sequencer prefabs are loaded from Resources and kept in a playing map and a cache
 * map keyed by name, so a stopped gesture is hidden and reused instead of reloaded. Tooltips, auto
 * scrolling, control and progress hints and forced achievement completion are further steps
 * reached through the static instance set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using WellFired;
using MaldivesUnity;
using Marlboro.GameItem;

// 튜토리얼 UI 전용 매니져
public class TutorialUI : MonoBehaviour
{
    /// <summary>
    /// Undo record for one object touched by Restrictions. RestoreDepth reads the flags to decide
    /// whether to destroy an added UIPanel or BoxCollider, restore the saved depth, or turn a drag
    /// scroll view back on.
    /// </summary>
    public struct RestrictionInfo
    {
        public RestrictionInfo(GameObject _target, bool isNew, bool newCollider, bool newDragScrollView, int depth)
        {
            target = _target;
            isNewAddPanel = isNew;
            isNewCollider = newCollider;
            isNewDragScrollView = newDragScrollView;
            backupDepth = depth;
        }

        public GameObject target;            // 대상 오브젝트
        public bool isNewAddPanel;           // 새롭게 UIPanel을 추가했는가?
        public bool isNewCollider;           // 새롭게 Collider를 추가했는가?
        /// <summary>
        /// For a panel the tutorial added, this is only the new panel's default depth. It is not
        /// used, because RestoreDepth destroys that panel instead of restoring its depth.
        /// </summary>
        public int backupDepth;              // 이전 깊이값 정보
        /// <summary>
        /// True only when an existing UIDragScrollView was set to the scrollViewEnable value, never
        /// when one was added; RestoreDepth then re-enables it.
        /// </summary>
        public bool isNewDragScrollView;    // DragScrollView를 Disable 했는지
    }

    /// <summary>
    /// Remembers a tooltip and its anchor widget so ClearTooltip can destroy the tooltip and return
    /// the anchor's collider to originColliderState. isColliderEmpty marks an anchor without any
    /// Collider, which is then left alone.
    /// </summary>
    public struct TutorialToolTipInfo
    {
        public TutorialToolTipInfo(UITutorialToolTip _tooltip, GameObject _target, bool _originColliderState, bool _isColliderEmpty)
        {
            tooltip = _tooltip;
            target = _target;
            originColliderState = _originColliderState;
            isColliderEmpty = _isColliderEmpty;
        }

        public UITutorialToolTip tooltip;
        public GameObject target;
        public bool originColliderState;
        public bool isColliderEmpty;
    }

    // 스크립트로 다음 튜토리얼로 넘어갈 수 있게 사용
    [HideInInspector]
    public bool isNextButtonClicked = false;

    [SerializeField] protected GameObject tooltipTabDesc;            // 툴팁 걸었을 때 TabButton
    [SerializeField] protected GameObject disableObject;             // 뒤에 있는 오브젝트 막는 용도
    [SerializeField] protected GameObject controlInfoObject;         // 캐릭터 조종 정보
    [SerializeField] protected GameObject progressObject;            // ChainReaciton 정보
    [SerializeField] protected GameObject gestureObject;          // 이펙트 들어있는 곳
    [SerializeField] private GameObject cheatObject;               // cheat UI 선언
    [SerializeField] private string defaultGesturePath;                // 기본 Gesture Prefab 경로 (Resources 폴더 이하)

    /// <summary>
    /// Storytelling panel created on the first Description call and parented under this object;
    /// Pause, Resume, OnNextClick and Reset skip it while it is still null.
    /// </summary>
    private UIStorytelling _storytelling;

    /// <summary>
    /// Objects raised above the blocker by Restrictions, plus this tutorial object itself when
    /// refreshDepth was used; emptied only by RestoreDepth after each entry is undone.
    /// </summary>
    protected List<RestrictionInfo> restrictionsUI = new List<RestrictionInfo>();
    /// <summary>
    /// Objects pushed just below the tutorial depth by Restrictions, so they stay visible under the
    /// dimmer but cannot be reached; undone together with restrictionsUI.
    /// </summary>
    protected List<RestrictionInfo> ignoreUI = new List<RestrictionInfo>();
    /// <summary>
    /// Tooltips opened by ShowToolTip, kept until ClearTooltip destroys them and restores their
    /// anchors' colliders.
    /// </summary>
    protected List<TutorialToolTipInfo> tooltip = new List<TutorialToolTipInfo>();

    /// <summary>
    /// Tutorial panel depth while the screen is not blocked; DisableScreen sets the panel to this
    /// when unblocking and uses it plus a gap of 5 as the default blocked depth.
    /// </summary>
    readonly int baseDepth = 280;

    /// <summary>
    /// Gestures currently shown, keyed by sequence name, so one instance per name; Update drives
    /// them by real time while the game is paused.
    /// </summary>
    protected Dictionary<string, USSequencer> playSequences = new Dictionary<string, USSequencer>();
    /// <summary>
    /// Gestures from PlayMultiTutorialSequence, where a name may repeat; they are never cached, and
    /// StopTutorialSequence destroys them all.
    /// </summary>
    protected List<USSequencer> playMultiSequences = new List<USSequencer>();
    protected Dictionary<string, USSequencer> cacheSequences = new Dictionary<string, USSequencer>();       // 튜토리얼 Gesture 캐시 (자주 켜지는 Gesture는 미리 캐시해서 속도 향상 시킴)
    /// <summary>
    /// Set false when AutoScrollToWidget starts and true by OnAutoScrollEnd, either when the spring
    /// finishes or at once when no scroll is needed; callers poll it.
    /// </summary>
    public bool isAutoScrollEnd = false;

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened TutorialUI.
    /// </summary>
    static public TutorialUI instance { get; private set; }

    /// <summary>
    /// False both when no instance exists and when its object is inactive, so callers need no
    /// separate null check.
    /// </summary>
    static public bool isShow
    {
        get
        {
            return TutorialUI.instance != null && TutorialUI.instance.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Cleared when a tooltip opens and set once ClearTooltip runs, whether through the skip
    /// button, the back key or a direct call.
    /// </summary>
    [HideInInspector]
    public bool isTooltipSkipClicked { get; protected set; }

    // 토킹상태에서 TutorialUI에 Next버튼 활성화 Flag 상태를 가져옴.
    public bool isEnableAutoTalkNextBtn
    {
        // Reports false until the storytelling panel has been created by Description.
        get
        {
            if (_storytelling == null)
                return false;

            return _storytelling.isEnableAutoTalkNextBtn;
        }
    }

    /// <summary>
    /// Last widget AutoScrollToWidget found as its target. It is set even when no scroll view
    /// encloses that widget, and it stays set until Reset clears it.
    /// </summary>
    public GameObject autoScrollObject
    {
        get;
        private set;
    }

    public int tutorialDepth
    {
        get
        {
            // Reads the live UIPanel depth, which DisableScreen changes, so the value differs
            // between blocked and unblocked states; 9999 comes back when this object has no
            // UIPanel.
            var panel = GetComponent<UIPanel>();
            return panel == null ? 9999 : panel.depth;
        }
    }

    public int restrictionsCount
    {
        get
        {
            // Counts raised entries only, not ignoreUI ones, and drops to zero after RestoreDepth.
            return restrictionsUI.Count;
        }
    }

    // Tutorial 활성화, 비활성화 용도 이외로 사용불필요
    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    // Tutorial 활성화, 비활성화 용도 이외로 사용불필요
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    // 화면에 보이는 View 차단용, isWhite는 화면 차단 Alpha 값을 설정하기 위함.
    public void DisableScreen(bool disable, bool refresh = false, bool onlyScreen = false, string curPanel = null, bool isWhite = false)
    {
        // The blocker's active state is set before any early return, so the screen is blocked or
        // unblocked even when the blocker has no UISprite.
        disableObject.SetActive(disable);

        UISprite disableSprite = disableObject.GetComponent<UISprite>();     
        if (disableSprite == null)
            return;

        // White at alpha 0.01 keeps the blocker in place while almost invisible; otherwise black
        // at alpha 0.6 dims the view behind it.
        disableSprite.color = isWhite ? new Color(1f, 1f, 1f, 0.01f) : new Color(0, 0, 0, 0.6f);

        // onlyScreen changes just the blocker and its colour, leaving gestures, the control hint
        // and the panel depth as they were.
        if (onlyScreen)
            return;

        if (!disable)
        {
            // Unblocking also hides the control hint and calls DeactiveAllGesture, which stops
            // gestures only when the manager allows it. It then drops the panel back to baseDepth.
            controlInfoObject.SetActive(false);
            DeactiveAllGesture();

            this.GetComponent<UIPanel>().depth = baseDepth;
        }
        else
        {
            // The blocked depth starts at baseDepth and is replaced by the named panel's depth. If
            // refresh is set and a popup is open, the current popup's depth replaces it again, so
            // the popup wins over the panel. Then 5 is added: a panel at 100 with no popup gives
            // 105, and 285 results when nothing is found.
            int depth = baseDepth;
            int gap = 5;
            if (curPanel != null)
            {
                var activity = MonoSingleton<UIPanelManager>.instance.FindPanel(curPanel);
                if (activity != null)
                {
                    depth = activity.GetComponent<UIPanel>().depth;
                }
            }

            if (refresh)
            {
                var curPopup = MonoSingleton<UIPopupManager>.instance.CurPopup;
                if (curPopup != null)
                {
                    depth = curPopup.GetComponent<UIPanel>().depth;
                }
            }

            this.GetComponent<UIPanel>().depth = depth + gap;
        }        
    }

    // 튜토리얼
    public void Description(string descId, string textureResourceName, string coachTextureName)
    {
        // The Storytelling panel prefab is attached only once; later calls reuse the same
        // instance.
        if( _storytelling == null )
        {
            _storytelling = GameObjectUtils.AttatchObject<UIStorytelling>(this.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.PANEL, "Storytelling"));
        }

        if( _storytelling == null )
            return;

         int m_nCoachIndex = 0;

        if ( !string.IsNullOrEmpty(coachTextureName) )
        {
            string coachStr = coachTextureName.Substring(coachTextureName.Length - 3, 3);
            int.TryParse(coachStr, out m_nCoachIndex);
        }
    }

    /// <summary>
    /// 활성화된 Collider를 비활성화하는 기능
    /// targetPanelName : 대상 Panel 이름
    /// targetObjectName : 화살표 위치할 오브젝트
    /// targetWidgetName : null 넣어도 무관
    /// isEnable : Collider의 상태
    /// </summary>
    public bool TryDisableCollider(string targetPanelName, string targetObjectName, string targetWidgetName, bool isEnable)
    {
        // Returns false when the panel or popup is not showing, or when the widget or its
        // BoxCollider cannot be found; only a BoxCollider is toggled, and other collider types are
        // ignored.
        if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(targetPanelName) && !MonoSingleton<UIPopupManager>.instance.IsShowPopup(targetPanelName))
            return false;

        GameObject target = null;
        int popupDepth = 0;

        if (!TryFindTargetActivity(targetPanelName, out target, out popupDepth))
            return false;

        if (target != null)
        {
            // GetChildObj looks for targetWidgetName under targetObjectName, or directly under the
            // panel when the object name is empty or not found.
            GameObject go = GetChildObj(target, targetObjectName, targetWidgetName);
            if (go == null)
                return false;

            var collider = go.GetComponent<BoxCollider>();
            if (collider == null)
                return false;

            collider.enabled = isEnable;
        }

        return true;
    }

    /// <summary>
    /// Active 하위의 BoxCollider를 찾아서 활성화, 비활성화
    /// -> 클릭 제한을 걸어주어 원하는 부분만 클릭할 수 있게 하기 위해서, 튜토리얼시 주로 사용
    /// </summary>
    /// <param name="target">대상 Panel</param>
    /// <param name="ignoreNames">추가적으로 Collider를 활성화 하기 위해 오브젝트의 이름을 String Array로 받음</param>
    /// <param name="activeAll">배열 내의 GameObject 모두 활성화 또는 비활성화 할것인지</param>
    public void ButtonColliderEnable(string targetPanel, string[] ignoreNames, bool activeAll = false)
    {
        if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(targetPanel) && !MonoSingleton<UIPopupManager>.instance.IsShowPopup(targetPanel))
            return;

        GameObject target = null;
        int popupDepth = 0;

        if (!TryFindTargetActivity(targetPanel, out target, out popupDepth))
            return;


        if (target == null)
            return;


        // Collects the BoxColliders on active objects under the panel. With activeAll every one is
        // enabled; otherwise each one's state is decided by ignoreNames below.
        var childPanels = target.GetComponentsInChildren<BoxCollider>();

        if (activeAll)
        {
            for (int i = 0; i < childPanels.Length; i++)
                childPanels[i].enabled = activeAll;
        }
        else
        {
            for (int i = 0; i < childPanels.Length; i++)
            {
                // The inner loop disables the collider for each non-matching name and stops at the
                // first match after enabling it. The final state is therefore enabled exactly when
                // some name matches, and an empty ignoreNames disables every collider.
                if (ignoreNames.Length > 0)
                {
                    for (int j = 0; j < ignoreNames.Length; j++)
                    {
                        if (childPanels[i].name == ignoreNames[j])
                        {
                            childPanels[i].enabled = true;
                            break;
                        }
                        else
                            childPanels[i].enabled = false;
                    }
                }
                else
                    childPanels[i].enabled = false;

            }
        }

    }

    // 플레이어 조작 설명 UI Show/Hide
    public void ControlInfoActive(bool isActive)
    {
        // Hiding the control hint also calls StopTutorialSequence with no name, which stops and
        // caches every playing gesture and destroys all multi gestures.
        controlInfoObject.SetActive(isActive);
        if (!isActive)
        {
            StopTutorialSequence();
        }

        // The hint's animation is started only when it is not already playing; SetAnimationObjTime
        // then advances it while time is scaled down.
        if (isActive && controlInfoObject.GetComponent<Animation>() != null && !controlInfoObject.GetComponent<Animation>().isPlaying)
            controlInfoObject.GetComponent<Animation>().Play();
    }


    public void ControlInfo(string desc)
    {
        // Writes into the first UILabel found under the hint object.
        controlInfoObject.GetComponentInChildren<UILabel>().text = desc;
    }

    // 필살기 진행 UI Show/Hide
    public void ProgressInfoActive(bool isActive)
    {
        // The previous active state is read first so the entry animation plays only on a change
        // from hidden to shown, not on repeated show calls.
        bool IsActiveControlObject = progressObject.activeSelf;

        // ControlInfo UI 설정
        progressObject.SetActive(isActive);

        if (IsActiveControlObject == false && isActive == true)
        {
            if (progressObject.GetComponent<Animation>() != null && !progressObject.GetComponent<Animation>().isPlaying)
                progressObject.GetComponent<Animation>().Play();
        }
    }

    public void ProgressInfo(string desc)
    {
        progressObject.GetComponentInChildren<UILabel>().text = desc;
    }

    /// <summary>
    /// 전체 Gesture 비활성화 처리
    /// </summary>
    public void DeactiveAllGesture()
    {
        // Gestures are stopped only when the tutorial manager is in use and set to remove
        // sequences automatically; otherwise this call does nothing.
        if (TutorialManager.Use && MonoSingleton<TutorialManager>.instance.isAutoRemoveSequence)
            StopTutorialSequence();
    }

    /// <summary>
    /// 해당하는 Widget으로 이동
    /// </summary>
    /// <param name="targetPanelName">대상 Panel 이름</param>
    /// <param name="scrollViewName">ScrollView를 갖고 있는 오브젝트의 이름 (Tab 하위에 위치한 ScrollView 오브젝트)</param>
    /// <param name="targetItem">대상 아이템 (Tab 하위에 위치한 ScrollView 내에 위치한 오브젝트</param>
    public bool AutoScrollToWidget(string targetPanelName, string scrollViewName, string targetItem)
    {
        // The flag is cleared first, so a caller polling it sees false until the new scroll, or an
        // immediate end, sets it.
        isAutoScrollEnd = false;

        // Only UIPanelManager panels are checked here, not popups, so a popup name returns false.
        if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(targetPanelName))
            return false;

        var panel = MonoSingleton<UIPanelManager>.instance.FindPanel(targetPanelName);

        // GetChildObj first finds scrollViewName and then targetItem beneath it; if scrollViewName
        // is not found, targetItem is searched for in the whole panel.
        GameObject target = GetChildObj(panel.gameObject, scrollViewName, targetItem);

        if (target != null)
        {
            autoScrollObject = target;

            // 타겟 오브젝트의 며칠 깊이 상위에 스크롤 뷰가 있는가?
            UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(target);

            if (scrollView != null)
            {
                UIPanel panelInfo = scrollView.GetComponent<UIPanel>();

                // 스크롤뷰를 갖는 Panel에 연산
                Vector3 pos = panelInfo != null ? panelInfo.cachedTransform.InverseTransformPoint(target.transform.position) : scrollView.transform.InverseTransformPoint(target.transform.position);
                // The target's position in the clipping panel's local space, or in the scroll
                // view's space when it has no UIPanel, is negated to form the spring's goal. For
                // example, local (0, -240, 0) becomes (0, 240, 0).
                pos.Scale(-Vector3.one);

                bool hasBounds = true;

                // Only the scrolling axis changes: a vertical view keeps the panel's current x and
                // a horizontal view its current y, so the view does not move sideways.
                if (scrollView.movement == UIScrollView.Movement.Vertical)
                {
                    pos.x = panelInfo.transform.localPosition.x;
                }
                else if (scrollView.movement == UIScrollView.Movement.Horizontal)
                {
                    pos.y = panelInfo.transform.localPosition.y;
                }
               
                // With real clipping, the scroll runs only when the target is outside the visible
                // area. A panel that only constrains, or a scroll view without its own UIPanel,
                // always scrolls.
                if (panelInfo != null && panelInfo.clipping != UIDrawCall.Clipping.ConstrainButDontClip)
                {
                    hasBounds = !panelInfo.IsVisible(target.transform.position);
                }

                if (hasBounds)
                {
                    // Spring을 사용해서 서서히 이동하게 한다.
                    SpringPanel spring = SpringPanel.Begin(panelInfo != null ? panelInfo.cachedGameObject : scrollView.gameObject,
                        pos, 6.0f);
                    // SpringPanel.Begin moves the panel toward the goal with strength 6.
                    // OnAutoScrollEnd is attached to its finish callback and true is returned at
                    // once, before the scroll ends.
                    if (spring != null)
                    {
                        spring.onFinished += OnAutoScrollEnd;
                        return true;
                    }
                }
                else
                {
                    // A target that is already visible counts as an immediate finish, so
                    // isAutoScrollEnd becomes true before returning.
                    OnAutoScrollEnd();
                    return true;
                }
            }
        }

        // False when the target, its scroll view or the spring is missing.
        return false;
    }

    // 자동 스크롤이 끝났을 때 호출
    private void OnAutoScrollEnd()
    {
        isAutoScrollEnd = true;
    }

    /// <summary>
    /// ScrollViewControl - 대상 스크롤뷰 제한 inActive : false
    /// targetPanelName : 대상 Panel
    /// targetObjectName : 스크롤뷰 상위에 오는 오브젝트 이름 (오브젝트는 랜덤으로 추출 가능)
    /// scrollViewObjectName : 스크롤뷰 오브젝트 이름
    /// isActive : 비활성화 또는 활성화
    /// </summary>
    public bool ScrollViewControl(string targetPanelName, string targetObjectName, string scrollViewObjectName, bool isActive)
    {
        // Accepts a panel or a popup; the panel manager is asked first, and the popup manager only
        // when no panel has that name.
        if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(targetPanelName) && !MonoSingleton<UIPopupManager>.instance.IsShowPopup(targetPanelName))
            return false;

        GameObject openPanel = null;
        var panel = MonoSingleton<UIPanelManager>.instance.FindPanel(targetPanelName);

        if (panel != null)
            openPanel = panel.gameObject;
        else
        {
            var popup = MonoSingleton<UIPopupManager>.instance.GetPopupActivity(targetPanelName);

            openPanel = popup.gameObject;
        }

        // The scroll view object is looked up under targetObjectName, with the whole panel
        // searched when that object is not found.
        GameObject scrollView = GetChildObj(openPanel, targetObjectName, scrollViewObjectName);

        if (scrollView == null)
            return false;

        // A plain UIScrollView is preferred. A UIRecyclingScrollView is toggled only when the
        // object has no UIScrollView, and false is returned when it has neither.
        UIScrollView scrollTarget = scrollView.GetComponent<UIScrollView>();

        if (scrollTarget != null)
        {
            scrollTarget.enabled = isActive;            
            return true;
        }
        else
        {
            UIRecyclingScrollView recyclingScrollView = scrollView.GetComponent<UIRecyclingScrollView>();

            if (recyclingScrollView != null)
            {
                recyclingScrollView.enabled = isActive;
                return true;
            }
        }


        return false;
    }

    // 튜토리얼 Item Tool Tip
    public bool ShowToolTip(string targetPanelName, string targetObjectName, string targetWidgetName, bool isFixedWidth, int fixedSize, Vector3 offset, string stringID)
    {
        if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(targetPanelName) && !MonoSingleton<UIPopupManager>.instance.IsShowPopup(targetPanelName))
            return false;

        // Restrictions raises the anchor widget above the blocker without auto restore. Because
        // scrollViewEnable is false, its enclosing scroll views and any drag scroll view are
        // disabled. It also blocks the screen, which puts the tutorial panel at 285 since no
        // refresh is asked. A false result, from a missing widget, stops here before any tooltip
        // exists.
        bool isAble = Restrictions(targetPanelName, targetObjectName, new string[] { targetWidgetName }, null, false, CheckButtonClick.Trigger.OnClick, false, false);

        if (!isAble)
            return false;

        GameObject target = null;
        int popupDepth = 0;

        if (!TryFindTargetActivity(targetPanelName, out target, out popupDepth))
            return false;

        var go = GetChildObj(target, targetObjectName, targetWidgetName);

        // The tooltip sits 10 above the tutorial panel plus the popup depth. With the tutorial at
        // 285 and a popup at 40 it gets 335; on a plain panel popupDepth is 0, giving 295.
        int gap = 10;
        int depth = popupDepth + this.tutorialDepth + gap;

        UITutorialToolTip toolTip = UITutorialToolTip.OnCreate(stringID, isFixedWidth, depth, fixedSize);
        // The tooltip stays inactive while it is moved onto the anchor and shifted by offset in
        // its local space, and it is shown only at the end.
        toolTip.gameObject.SetActive(false);

        toolTip.transform.position = go.transform.position;
        toolTip.transform.localPosition += offset;

        // The anchor's collider state is saved and the collider switched off, so a tap on the
        // raised widget does nothing until ClearTooltip restores the saved state. An anchor
        // without a Collider is recorded as empty and left untouched.
        bool isColliderEnable = (go.GetComponent<Collider>() == null ? false : go.GetComponent<Collider>().enabled);

        TutorialToolTipInfo toolTipInfo = new TutorialToolTipInfo(toolTip, go, isColliderEnable, go.GetComponent<Collider>() == null);

        if (!toolTipInfo.isColliderEmpty)
            toolTipInfo.target.GetComponent<Collider>().enabled = false;

        tooltip.Add(toolTipInfo);

        isTooltipSkipClicked = false;

        toolTip.gameObject.SetActive( true );

        return true;
    }

    // 백 키가 눌러지면 해당 Tab으로 넘어가는 전체 Bulk Controll
    void OnBackClick()
    {
        // Back dismisses tooltips only while the skip button is showing; otherwise it is ignored.
        if (tooltipTabDesc.activeSelf)
        {
            ClearTooltip();
        }
    }

    /// <summary>
    /// Item Tooltip이 설정되면 화면 아래에 "건너뛰기" 버튼 활성화 시키는 Corouitne 대리자
    /// </summary>
    public void ActiveTooltipTabDesc(float delay)
    {
        // The skip button appears after delay seconds of scaled time, since WaitForSeconds follows
        // Time.timeScale; ClearTooltip hides it again.
        StartCoroutine(ShowToolTipDesc(delay));
    }
    IEnumerator ShowToolTipDesc(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (!tooltipTabDesc.activeSelf)
            tooltipTabDesc.SetActive(true);
    }

    /// <summary>
    /// 활성화 되어 있는 Tooltip을 확인하고 툴팁 제거
    /// </summary>
    public void ClearTooltip()
    {
        // Each anchor's collider gets its saved state back before the tooltip is hidden and
        // destroyed; entries whose anchor no longer exists are skipped.
        TutorialToolTipInfo[] usedToolTipInfos = this.tooltip.ToArray();
        for (int i = 0; i < usedToolTipInfos.Length; i++)
        {
            if (usedToolTipInfos[i].target == null)
                continue;

            if (!usedToolTipInfos[i].isColliderEmpty)
                usedToolTipInfos[i].target.GetComponent<Collider>().enabled = usedToolTipInfos[i].originColliderState;

            usedToolTipInfos[i].tooltip.gameObject.SetActive(false);

            GameObjectUtils.SafeDestroy( usedToolTipInfos[i].tooltip.gameObject);
        }

        // After the list is emptied, RestoreDepth undoes the Restrictions call that ShowToolTip
        // made for each anchor.
        tooltip.Clear();

		RestoreDepth();

        if (tooltipTabDesc.activeSelf)
            tooltipTabDesc.SetActive(false);

        // Marks the tooltip step as finished for code polling isTooltipSkipClicked.
        isTooltipSkipClicked = true;
    }

    /// <summary>
    /// Resolves a name to the root object of an open panel, with popupDepth 0, or of an open popup,
    /// with popupDepth set to that popup's UIPanel depth. A panel takes priority over a popup of
    /// the same name. Returns false for a null or empty name or when neither is showing.
    /// </summary>
    private bool TryFindTargetActivity(string targetPanelName, out GameObject target, out int popupDepth)
    {
        target = null;
        popupDepth = 0;

        if (string.IsNullOrEmpty(targetPanelName))
            return false;

        if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(targetPanelName) && !MonoSingleton<UIPopupManager>.instance.IsShowPopup(targetPanelName))
            return false;

        var panel = MonoSingleton<UIPanelManager>.instance.FindPanel(targetPanelName);
        if (panel != null)
            target = panel.gameObject;
        else
        {
            var popup = MonoSingleton<UIPopupManager>.instance.GetPopupActivity(targetPanelName);
            popupDepth = popup.GetComponent<UIPanel>().depth;
            target = popup.gameObject;
        }

        if (target == null)
            return false;

        return true;
    }

    /// <summary>
    /// 화면 Restrict 및 배치 Panel 배치 순서 재배치 용도로 사용
    /// 해당 기능을 이용할 때 조심할 사항.
    ///  1) AutoRestore를 활성화 했을 시 터치가 되는 Item의 ScrollView가 비활성화 되고 터치가 풀리는데,
    ///     스크롤이 가능한 드래그 오브젝트를 터치하여 풀릴 경우 튜토리얼 설정 내에서 ScrollView_○○○○○를 가진 오브젝트는
    ///     다시 터치시 스크롤 불가 상태로 전환 되기 때문에, ScrollView를 다시 활성화 해주어야 함(OnRestrictionRelease 함수)
    /// </summary>
    /// <param name="targetPanelName">대상 패널의 이름</param>
    /// <param name="targetObjectName">대상 패널 하부에 존재하는 Widget 및 Object 이름</param>
    /// <param name="enableUINames">컨트롤 가능 UI들 (기능을 Release 할 오브젝트)</param>
    /// <param name="ignoreUINames">항상 상위 깊이에 존재해야하는 오브젝트들</param>
    /// <param name="autoResotre">터치할시 원복 기능 설정</param>
    /// <param name="refreshDepth">최상위 뎁스로 Tutorial을 갱신 시킬것인지의 여부</param>
    public bool Restrictions(string targetPanelName, string targetObjectName, string[] enableUINames, string[] ignoreUINames, bool autoResotre, CheckButtonClick.Trigger trigger, bool refreshDepth, bool scrollViewEnable, bool activeObject = true)
    {
        // The target must be an open panel or popup; otherwise nothing changes and the screen is
        // not blocked.
        if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(targetPanelName) && !MonoSingleton<UIPopupManager>.instance.IsShowPopup(targetPanelName))
            return false;

        GameObject target = null;
        int popupDepth = 0;

        if (!TryFindTargetActivity(targetPanelName, out target, out popupDepth))
            return false;

        // 실제 터치 가능한 오브젝트 내 깊이 조정 작업
        bool isTrue = false;
        // Raised widgets get consecutive depths starting 10 above the tutorial panel plus
        // popupDepth. With the tutorial at 285 on a plain panel, the first gets 295 and the second
        // 296. A name that matches nothing is skipped without using a depth.
        int idx = 10;

        // 터치 가능한 오브젝트들의 Depth를 상단으로
        if (enableUINames != null && enableUINames.Length > 0)
        {
            for (int i = 0; i < enableUINames.Length; i++)
            {
                GameObject enableTarget = GetChildObj(target, targetObjectName, enableUINames[i]);

                if (enableTarget == null)
                    continue;

                UIPanel enablePanel = enableTarget.GetComponent<UIPanel>();

                bool newPanel = false;

                // A widget without its own UIPanel gets one so it can be drawn above the blocker;
                // the record marks it so RestoreDepth destroys that panel rather than resetting
                // its depth.
                if (enablePanel == null)
                {
                    enablePanel = enableTarget.AddComponent<UIPanel>();
                    newPanel = true;
                }

                int backupDepth = enablePanel.depth;

                enablePanel.depth = popupDepth + this.tutorialDepth + idx++;

                // With autoResotre, a CheckButtonClick is added that calls OnRestrictionRelease on
                // this object when the chosen trigger fires, which undoes every restriction at
                // once.
                if (autoResotre)
                {
                    // 이벤트가 실행되면 이전 상태로 자동으로 복귀하게 설정
                    CheckButtonClick check = enableTarget.AddComponent<CheckButtonClick>();
                    check.target = this.gameObject;
                    check.trigger = trigger;
                    check.functionName = "OnRestrictionRelease";
                }
                else
                {
                    // Without auto restore, the enclosing UIScrollView and UIRecyclingScrollView,
                    // if any, take the scrollViewEnable value. When that value is false, the list
                    // cannot be dragged away from the raised widget.
                    UIScrollView outerScrollView = NGUITools.FindInParents<UIScrollView>(enableTarget);

                    if (outerScrollView != null)
                        outerScrollView.enabled = scrollViewEnable;

                    var outerRecyclingScrollView = NGUITools.FindInParents<UIRecyclingScrollView>(enableTarget);

                    if (outerRecyclingScrollView != null )
                        outerRecyclingScrollView.enabled = scrollViewEnable;
                }

                // 원하는 Widget의 Depth를 한단계 상승시키고 Collider를 생성시
                // 다른 Panel에 보이는 Collider들은 함께 Focusing 되는 오류 수정
                bool isNewCollider = false;

                // A collider is added only with auto restore and only when the widget has no
                // BoxCollider, giving the click checker a hit area; it is flagged so RestoreDepth
                // removes it.
                if (enableTarget.GetComponent<BoxCollider>() == null && autoResotre)
                {
                    NGUITools.AddWidgetCollider(enableTarget);
                    isNewCollider = true;
                }

                // Disable DragScrollView
                bool isNewDragScrollView = false;

                // An existing drag scroll view takes scrollViewEnable and is flagged so
                // RestoreDepth turns it back on.
                if (enableTarget.GetComponent<UIDragScrollView>() != null)
                {
                    enableTarget.GetComponent<UIDragScrollView>().enabled = scrollViewEnable;
                    isNewDragScrollView = true;
                }

                // The widget stays active afterwards if it was already active or activeObject is
                // true. The off and on cycle makes NGUI pick up the new panel depth and collider.
                bool isAtive = enableTarget.activeSelf || activeObject;// Reset Active

                enableTarget.SetActive(false);  // Deactivate for Collider Depth
                enableTarget.SetActive(true);
                enableTarget.SetActive(isAtive);// Reset Active

                restrictionsUI.Add(new RestrictionInfo(enableTarget, newPanel, isNewCollider, isNewDragScrollView, backupDepth));

                isTrue = true;
            }
        }

        // The ignore list reuses the counter from 10 but counts down, placing those objects just
        // under the tutorial panel: 275, then 274, with the tutorial at 285.
        idx = 10;

        // CollisionTrigger가 보이게 되는 아이템들의 Depth를 항상 하단으로
        if (ignoreUINames != null && ignoreUINames.Length > 0)
        {
            for (int i = 0; i < ignoreUINames.Length; i++)
            {
                GameObject ignoreTarget = GetChildObj(target, targetObjectName, ignoreUINames[i]);

                if (ignoreTarget == null)
                    continue;

                UIPanel ignorePanel = ignoreTarget.GetComponent<UIPanel>();

                bool newPanel = false;

                if (ignorePanel == null)
                {
                    ignorePanel = ignoreTarget.AddComponent<UIPanel>();
                    newPanel = true;
                }
                
                int backupDepth = ignorePanel.depth;

                ignorePanel.depth = popupDepth + this.tutorialDepth - idx++;

                ignoreTarget.SetActive(false);
                ignoreTarget.SetActive(true);

                ignoreUI.Add(new RestrictionInfo(ignoreTarget, newPanel, false, false, backupDepth));
            }
        }

        // With refreshDepth, the tutorial object itself is recorded at its current depth so
        // RestoreDepth returns it there, and the blocker goes over the target panel or the current
        // popup. Otherwise it takes the default 285.
        if (refreshDepth)
        {           
            restrictionsUI.Add(new RestrictionInfo(this.gameObject, false, false, false, this.tutorialDepth));
            DisableScreen(true, true, false, targetPanelName);
        }
        else
            DisableScreen(true, false, false);          

        // True only when at least one widget was raised; ignore entries and the blocker are
        // applied even when this is false.
        return isTrue;
    }

    /// <summary>
    /// 활성화 여부를 판별하는 기능
    /// </summary>
    /// <param name="targetPanelName">대상 Panel의 이름</param>
    /// <param name="targetObjectName">대상 Panel 하부에 존재하는 Widget 및 Object의 이름</param>
    /// <param name="targetWidgetName">대상 Widget의 이름</param>
    /// <param name="checkTCImageBtn">TCImageButton의 검출 여부</param>
    public bool IsActiveWidget(string targetPanelName, string targetObjectName, string targetWidgetName, bool checkTCImageBtn)
    {
        if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(targetPanelName) && !MonoSingleton<UIPopupManager>.instance.IsShowPopup(targetPanelName))
            return false;

        GameObject target = null;
        int popupDepth = 0;

        if (!TryFindTargetActivity(targetPanelName, out target, out popupDepth))
            return false;

        if (target != null)
        {
            GameObject targetObj = GetChildObj(target, targetObjectName, targetWidgetName);
            if (targetObj == null)
                return false;

            // When asked, and a TCImageButton is present, its enabled flag is the answer instead
            // of activeSelf; activeSelf does not consider whether parents are active.
            if (checkTCImageBtn)
            {
                TCImageButton tcBtn = targetObj.GetComponent<TCImageButton>();
                if (tcBtn != null)
                {
                    return tcBtn.isEnabled;
                }
            }

            return targetObj.activeSelf;
        }

        return false;
    }

    /// <summary>
    /// 튜토리얼 시퀀스를 플레이 하게 해주는 기능 (다중 클릭 대상들에게 표를 붙혀주는 방식)
    /// parentName : 튜토리얼용 패널의 이름 (체인 리액션 시, Gesture_PT_IG_49_01_Player 고정)
    /// sequenceName : 표용 gesture Prefab 이름
    /// targetPanelName : 대상 패널 이름
    /// targetObjectName : 대상 Object 이름
    /// targetWidgetName : 대상 Widget 이름 - 해당이 필요 없을 경우 null
    /// offset : Vector 보정
    /// </summary>
    public void PlayMultiTutorialSequence(string parentName, string sequenceName, string targetPanelName, string targetObjectName, string targetWidgetName,
    Vector3 offset, Vector3 rot)
    {
        // The parent is any object under the tutorial, active or not, named parentName; without it
        // nothing is loaded.
        GameObject parent = GetChildObj(this.gameObject, string.Empty, parentName);

        if (parent != null)
        {
            // Prefabs live in one folder per sequence, so base path P and name N load P/N/N.
            string filePath = string.Format("{0}/{1}/{1}", defaultGesturePath, sequenceName);

            GameObject load = Resources.Load<GameObject>(filePath);

            if (load != null)
            {
                // A new instance is made on every call, even for a name already playing, and it is
                // kept only in playMultiSequences.
                var gestureObj = GameObjectUtils.AttatchObject<USSequencer>(parent.transform, load, Vector3.zero);

                if (!string.IsNullOrEmpty(targetPanelName))
                {
                    GameObject target = null;

                    GetTargetActivity(targetPanelName, out target);

                    if (target != null)
                    {
                        var go = GetChildObj(target.gameObject, targetObjectName, string.IsNullOrEmpty(targetWidgetName) ? string.Empty : targetWidgetName);

                        if (go != null)
                        {
                            // The gesture is first placed on the widget in world space, then
                            // shifted by offset and given rot in its parent's local space.
                            gestureObj.transform.position = go.transform.position;
                            gestureObj.transform.localPosition += offset;
                            gestureObj.transform.localRotation = Quaternion.Euler(rot.x, rot.y, rot.z);
                        }
                    }
                }

                UIPanel panel = gestureObj.gameObject.GetComponent<UIPanel>();

                if (panel != null)
                {
                    // Depth is at least 300, raised to the highest UIPanel depth inside the
                    // current popup, plus 10 when the popup manager reports a nonzero popup depth.
                    // Popup panels at 320 and 350 give 360.
                    int popupDepth = 300;
                    if (MonoSingleton<UIPopupManager>.instance.CurPopup != null)
                    {
                        var panels = MonoSingleton<UIPopupManager>.instance.CurPopup.GetComponentsInChildren<UIPanel>();

                        for (int i = 0; i < panels.Length; i++)
                        {
                            if (panels[i].depth > popupDepth)
                                popupDepth = panels[i].depth;
                        }
                    }

                    panel.depth = (MonoSingleton<UIPopupManager>.instance.CurPopupDepth > 0 ? popupDepth + 10 : popupDepth);
                }

                // Toggling the object off and on before Play makes its components run their enable
                // logic again with the new position and depth.
                gestureObj.gameObject.SetActive(false);
                gestureObj.gameObject.SetActive(true);
                gestureObj.Play();

                playMultiSequences.Add(gestureObj);
            }
        }
    }

    /// <summary>
    /// 튜토리얼 시퀀스를 플레이 하게 해주는 기능 (전체 오버레이 방식)
    /// parentName : 튜토리얼용 패널의 이름
    /// sequenceName : 표용 gesture Prefab 이름
    /// targetPanelName : 대상 패널 이름
    /// targetObjectName : 대상 Object 이름
    /// targetWidgetName : 대상 Widget 이름 - 해당이 필요 없을 경우 null
    /// offset : Vector 보정
    /// </summary>
    public void PlayTutorialSequence(string parentName, string sequenceName, string targetPanelName,
        string targetObjectName, string targetWidgetName, Vector3 offset, Vector3 rot, Vector3 scale)
    {
        // 이미 실행 중인 Gesture일 시, Cache로 옮겨 Start
        if (playSequences.ContainsKey(sequenceName))
        {
            // A gesture already playing under this name is stopped and moved to the cache first,
            // so the cached branch below reuses that instance rather than loading a copy.
            USSequencer seq = playSequences[sequenceName];
            seq.Stop();

            cacheSequences.Add(sequenceName, seq);
            playSequences.Remove(sequenceName);
        }

        if (cacheSequences.ContainsKey(sequenceName))
        {
            USSequencer seq = cacheSequences[sequenceName];
            if (seq != null)
            {
                // A cached instance is moved under parentName and reset to its local origin; the
                // on and off cycle runs its enable logic under the new parent before it is shown
                // again.
                GameObject parent = GetChildObj(this.gameObject, string.Empty, parentName);
                if (parent != null)
                {
                    seq.transform.parent = parent.transform;
                    seq.transform.localPosition = Vector3.zero;
                    seq.gameObject.SetActive(true);
                    seq.gameObject.SetActive(false);
                }

                seq.gameObject.SetActive(true);

                UIPanel panel = seq.gameObject.GetComponent<UIPanel>();

                if (panel != null)
                {
                    // Same depth rule as PlayMultiTutorialSequence: at least 300, the top panel
                    // depth of the current popup, plus 10 when a popup depth is reported.
                    int popupDepth = 300;
                    if (MonoSingleton<UIPopupManager>.instance.CurPopup != null)
                    {
                        var panels = MonoSingleton<UIPopupManager>.instance.CurPopup.GetComponentsInChildren<UIPanel>();

                        for (int i = 0; i < panels.Length; i++)
                        {
                            if (panels[i].depth > popupDepth)
                                popupDepth = panels[i].depth;
                        }
                    }

                    panel.depth = (MonoSingleton<UIPopupManager>.instance.CurPopupDepth > 0 ? popupDepth + 10 : popupDepth);
                }

                if (!string.IsNullOrEmpty(targetPanelName))
                {
                    GameObject target = null;

                    GetTargetActivity(targetPanelName, out target);

                    if (target != null)
                    {
                        GameObject go = GetChildObj(target, targetObjectName, string.IsNullOrEmpty(targetWidgetName) ? string.Empty : targetWidgetName);

                        if (go != null)
                        {
                            // Only the world position comes from the widget; offset, rot and scale
                            // are applied in local space afterwards, even when no widget was
                            // found.
                            seq.transform.position = go.transform.position;
                        }
                    }
                }

                seq.transform.localPosition += offset;
                seq.transform.localRotation = Quaternion.Euler(rot.x, rot.y, rot.z);
                seq.transform.localScale = scale;

                // The instance moves from the cache into the playing map before Play starts it.
                if (!playSequences.ContainsKey(sequenceName))
                {
                    playSequences.Add(sequenceName, seq);
                    cacheSequences.Remove(sequenceName);
                }

                seq.Play();
            }
        }
        else
        {
            // Without a cached copy, the prefab is loaded from Resources and instantiated under
            // parentName; nothing happens when the parent or the prefab is missing.
            GameObject parent = GetChildObj(this.gameObject, string.Empty, parentName);

            if (parent != null)
            {
                string filePath = string.Format("{0}/{1}/{1}", defaultGesturePath, sequenceName);

                GameObject load = Resources.Load<GameObject>(filePath);

                if (load != null)
                {
                    var gestureObj = GameObjectUtils.AttatchObject<USSequencer>(parent.transform, load, Vector3.zero);

                    if (!string.IsNullOrEmpty(targetPanelName))
                    {
                        GameObject target = null;

                        GetTargetActivity(targetPanelName, out target);

                        if (target != null)
                        {
                            GameObject go = GetChildObj(target.gameObject, targetObjectName, string.IsNullOrEmpty(targetWidgetName) ? string.Empty : targetWidgetName);

                            if (go != null)
                            {
                                gestureObj.transform.position = go.transform.position;
                            }
                        }
                    }

                    gestureObj.transform.localPosition += offset;
                    gestureObj.transform.localRotation = Quaternion.Euler(rot.x, rot.y, rot.z);
                    gestureObj.transform.localScale = scale;

                    UIPanel panel = gestureObj.gameObject.GetComponent<UIPanel>();

                    if (panel != null)
                    {
                        int popupDepth = 300;
                        if (MonoSingleton<UIPopupManager>.instance.CurPopup != null)
                        {
                            var panels = MonoSingleton<UIPopupManager>.instance.CurPopup.GetComponentsInChildren<UIPanel>();

                            for (int i = 0; i < panels.Length; i++)
                            {
                                if (panels[i].depth > popupDepth)
                                    popupDepth = panels[i].depth;
                            }
                        }

                        panel.depth = (MonoSingleton<UIPopupManager>.instance.CurPopupDepth > 0 ? popupDepth + 10 : popupDepth);
                    }

                    gestureObj.gameObject.SetActive(false);
                    gestureObj.gameObject.SetActive(true);
                    gestureObj.Play();

                    // The new instance is recorded under its name so StopTutorialSequence can stop
                    // it and keep it in the cache for reuse.
                    if (!playSequences.ContainsKey(sequenceName))
                        playSequences.Add(sequenceName, gestureObj);
                }
            }
        }
    }

    /// <summary>
    /// 일정한 Gesture 그룹에 해당하는 Prefab들을 미리 Loading 해두어, 실제 Gesture 시 딜레이 없이 재생되게 하는 함수
    /// </summary>
    public void PreloadGestureSequences()
    {
        // Preloading runs only while the cache is empty, so a second call keeps the existing
        // instances.
        if (cacheSequences != null && cacheSequences.Count > 0)
            return;

        // Every prefab found under defaultGesturePath is instantiated under gestureObject,
        // deactivated and keyed by its prefab name. Dictionary.Add throws if two prefabs share a
        // name.
        var loads = Resources.LoadAll<GameObject>(defaultGesturePath);

        if (loads == null || loads.Length <= 0)
            return;

        DestroyPreloadGestures();

        for (int i = 0; i < loads.Length; i++)
        {
            var parent = GameObjectUtils.AttatchObject<USSequencer>(this.gestureObject.transform, loads[i]);

            if (parent != null)
            {
                parent.gameObject.SetActive(false);
                cacheSequences.Add(loads[i].name, parent);
            }
        }
    }

    /// <summary>
    /// Gesture Caching 해 둔 객체들을 Destroy 하는 기능
    /// </summary>
    public void DestroyPreloadGestures()
    {
        // Each cached gesture is stopped before its object is destroyed, then the map is emptied;
        // gestures in playSequences are not touched.
        if (cacheSequences != null && cacheSequences.Count > 0)
        {
            var cacheInstance = cacheSequences.GetEnumerator();

            while (cacheInstance.MoveNext())
            {
                cacheInstance.Current.Value.Stop();
                GameObjectUtils.SafeDestroy(cacheInstance.Current.Value.gameObject);
            }

            cacheSequences.Clear();
        }
    }

    void Update()
    {
        // While the game is paused, each playing gesture is advanced by RealTime.deltaTime so it
        // keeps moving; when not paused, this loop does not run.
        if ((playSequences != null && playSequences.Count > 0) && GameManager.paused == true)
        {
            foreach (var instance in playSequences)
            {
                instance.Value.UpdateSequencer(RealTime.deltaTime);
            }
        }

        // 자체 애니메이션 Update 진행 (시스템 멈춤 상황에서 움직임.
        SetAnimationObjTime( controlInfoObject );
        // The control and progress hints are advanced the same way through SetAnimationObjTime.
        SetAnimationObjTime( progressObject );
        
    }

    private void SetAnimationObjTime( GameObject go )
    {
        if( go.activeSelf && go.GetComponent<Animation>() != null && go.GetComponent<Animation>().isPlaying)
        { 
            Animation animation = go.GetComponent<Animation>();
            if( animation == null)
                return;

            // The clip time gains real delta scaled by 1 minus timeScale, clamped to 0 to 1. At
            // timeScale 0 the full real delta is added, at 0.5 half of it, and at 1 or more
            // nothing. Together with normal scaled playback, the hint therefore advances by the
            // full real delta for any timeScale from 0 to 1.
            animation[animation.clip.name].time += RealTime.deltaTime * Mathf.Clamp01(Mathf.Max(0, 1 - Time.timeScale));
        }
    }

    /// <summary>
    /// With no name, every playing gesture is stopped and hidden, then cached unless its name is
    /// already cached, and the playing map is cleared at the end. With a name, only that gesture is
    /// handled.
    /// </summary>
    public void StopTutorialSequence(string stopSeq = null)
    {
        if (playSequences != null && playSequences.Count > 0)
        {
            foreach (var instance in playSequences)
            {
                if (string.IsNullOrEmpty(stopSeq))
                {
                    instance.Value.Stop();

                    if (!cacheSequences.ContainsKey(instance.Key))
                    {
                        instance.Value.gameObject.SetActive(false);
                        cacheSequences.Add(instance.Key, instance.Value);
                    }
                }
                else
                {
                    if (stopSeq.Equals(instance.Key))
                    {
                        instance.Value.Stop();

                        if (!cacheSequences.ContainsKey(instance.Key))
                        {
                            instance.Value.gameObject.SetActive(false);
                            cacheSequences.Add(instance.Key, instance.Value);
                        }

                        // Removing from the dictionary inside the foreach is followed at once by
                        // break, because continuing to enumerate a changed dictionary throws.
                        playSequences.Remove(instance.Key);
                        break;
                    }
                }
            }
        }

        // Multi gestures are destroyed on every call, even when only one named gesture was asked
        // to stop.
        if (playMultiSequences != null && playMultiSequences.Count > 0)
        {
            for (int i = 0; i < playMultiSequences.Count; i++)
            {
                playMultiSequences[i].gameObject.SetActive(false);
                GameObjectUtils.SafeDestroy(playMultiSequences[i].gameObject);
            }

            playMultiSequences.Clear();
        }

        if (string.IsNullOrEmpty(stopSeq))
        {
            playSequences.Clear();
        }
    }

    public void UIChangeState(string panelName, string[] widgetNames, bool isEnable, bool isActive, bool isActiveSelf = false)
    {
        GameObject target = null;

        // The tutorial object itself can be targeted by passing its own name; any other name must
        // be an active UIPanelManager panel, not a popup, and needs at least one widget name.
        if (panelName.Equals(this.gameObject.name))
            target = this.gameObject;
        else
        {
            if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(panelName) || widgetNames == null || widgetNames.Length == 0)
                return;

            var panel = MonoSingleton<UIPanelManager>.instance.FindPanel(panelName);
            target = panel.gameObject;
        }

        if (target == null)
            return;        

        for (int i = 0; i < widgetNames.Length; i++)
        {
            // Every descendant with the given name is changed, active or not, not just the first.
            List<GameObject> find = GetChildObjList(target, widgetNames[i]);

            if (find == null || find.Count == 0)
                continue;

            for (int j = 0; j < find.Count; j++)
            {
                // Only the first matching type, in the order UIWidget, UIButton, UIImageButton,
                // TCImageButton, has its enabled state set; an object with a widget keeps its
                // button state.
                if (find[j].GetComponent<UIWidget>() != null)
                    find[j].GetComponent<UIWidget>().enabled = isEnable;
                else if (find[j].GetComponent<UIButton>() != null)
                    find[j].GetComponent<UIButton>().isEnabled = isEnable;
                else if (find[j].GetComponent<UIImageButton>() != null)
                    find[j].GetComponent<UIImageButton>().isEnabled = isEnable;
				else if (find[j].GetComponent<TCImageButton>() != null)
					find[j].GetComponent<TCImageButton>().isEnabled = isEnable;

                // isActiveSelf leaves the active state alone; otherwise each match is set to
                // isActive, and a shown match also plays the first sequencer found under it.
                if (!isActiveSelf)
                    find[j].SetActive(isActive);

                if (isActive && find[j].GetComponentInChildren<USSequencer>() != null)
                    find[j].GetComponentInChildren<USSequencer>().Play();
            }
        }
    }

    public void UITwinkling(List<GameObject> panelList, bool isDimmed)
    {
        if (panelList == null)
            return;

        UIPanel panel = null;

        for (int i = 0; i < panelList.Count; i++)
        {
            if (panelList[i] == null)
                continue;

            panel = panelList[i].GetComponent<UIPanel>();

            if (panel == null)
                continue;

            // Each panel goes one step under or over the tutorial panel: with the tutorial at 285,
            // dimmed panels get 284 and sit behind the blocker, and others get 286 and show above
            // it. Entries without a UIPanel are skipped.
            panel.depth = isDimmed ? tutorialDepth - 1 : tutorialDepth + 1;
            
            // The off and on cycle makes NGUI apply the new depth right away.
            panelList[i].SetActive(false);
            panelList[i].SetActive(true);
        }
    }

    public void OnRestrictionRelease(GameObject target)
    {
        // Called through the CheckButtonClick that Restrictions adds with auto restore. It undoes
        // every restriction, not only the one on the tapped widget, then stops and caches the two
        // arrow gestures by name if they are playing.
        RestoreDepth();

        if (playSequences != null && playSequences.Count > 0)
        {
            if (playSequences.ContainsKey("Tutorial_Arrow_Top"))
            {
                USSequencer tutorial_Arrow_Top = playSequences["Tutorial_Arrow_Top"];

                tutorial_Arrow_Top.Stop();
                tutorial_Arrow_Top.gameObject.SetActive(false);

                if (!cacheSequences.ContainsKey("Tutorial_Arrow_Top"))
                    cacheSequences.Add("Tutorial_Arrow_Top", tutorial_Arrow_Top);

                playSequences.Remove("Tutorial_Arrow_Top");
            }

            if (playSequences.ContainsKey("Tutorial_Arrow_Common"))
            {
                USSequencer tutorial_Arrow_Common = playSequences["Tutorial_Arrow_Common"];

                tutorial_Arrow_Common.Stop();
                tutorial_Arrow_Common.gameObject.SetActive(false);

                if (!cacheSequences.ContainsKey("Tutorial_Arrow_Common"))
                    cacheSequences.Add("Tutorial_Arrow_Common", tutorial_Arrow_Common);

                playSequences.Remove("Tutorial_Arrow_Common");
            }

        }

    }

    public void RestoreDepth()
    {
        // Returns at once when both lists are empty, so repeated calls do no extra work.
        if (restrictionsUI.Count == 0 && ignoreUI.Count == 0)
            return;

        for (int idx = 0; idx < restrictionsUI.Count; idx++)
        {
            // A UIPanel the tutorial added is destroyed together with any Rigidbody on the object;
            // a panel that already existed gets its saved depth back instead. Destroy takes effect
            // at the end of the frame.
            if (restrictionsUI[idx].isNewAddPanel)
            {
                if (restrictionsUI[idx].target != null)
                {
                    if (restrictionsUI[idx].target.GetComponent<UIPanel>() != null)
                        Destroy(restrictionsUI[idx].target.GetComponent<UIPanel>());
                }

                if (restrictionsUI[idx].target != null)
                {
                    if (restrictionsUI[idx].target.GetComponent<Rigidbody>() != null)
                        Destroy(restrictionsUI[idx].target.GetComponent<Rigidbody>());
                }
            }
            else
            {
                if (restrictionsUI[idx].target != null)
                {
                    if (restrictionsUI[idx].target.GetComponent<UIPanel>() != null)
                        restrictionsUI[idx].target.GetComponent<UIPanel>().depth = restrictionsUI[idx].backupDepth;
                }
            }

            // Colliders and drag scroll views are undone only when the record's flags show that
            // the tutorial added or changed them.
            if (restrictionsUI[idx].isNewCollider)
            {
                if (restrictionsUI[idx].target != null)
                {
                    if (restrictionsUI[idx].target.GetComponent<BoxCollider>() != null)
                        Destroy(restrictionsUI[idx].target.GetComponent<BoxCollider>());
                }
            }

            if (restrictionsUI[idx].isNewDragScrollView)
            {
                if (restrictionsUI[idx].target != null)
                {
                    if (restrictionsUI[idx].target.GetComponent<UIDragScrollView>() != null)
                        restrictionsUI[idx].target.GetComponent<UIDragScrollView>().enabled = true;
                }
            }

            if (restrictionsUI[idx].target != null)
            {
                if (restrictionsUI[idx].target.GetComponent<CheckButtonClick>() != null)
                {
                    // The click checker is removed and the enclosing scroll views are switched
                    // back on. This happens only for widgets restricted with auto restore, since
                    // only those received a CheckButtonClick.
                    Destroy(restrictionsUI[idx].target.GetComponent<CheckButtonClick>());

                    // 스크롤 뷰가 제한되었을 경우, Restriction 복원 시 다시 원복 시켜주어야 함
                    // Click Restric 을 제한할때와는 별개의 Bool 값이기 때문에 고려 사항을 지켜줄것
                    UIScrollView outerScrollView = NGUITools.FindInParents<UIScrollView>(restrictionsUI[idx].target);

                    if (outerScrollView != null)
                        outerScrollView.enabled = true;

                    var outerRecyclingScrollView = NGUITools.FindInParents<UIRecyclingScrollView>(restrictionsUI[idx].target);

                    if (outerRecyclingScrollView != null)
                        outerRecyclingScrollView.enabled = true;
                }
            }
        }

        for (int idx = 0; idx < ignoreUI.Count; idx++)
        {
            if (ignoreUI[idx].isNewAddPanel)
            {
                if (ignoreUI[idx].target != null)
                {
                    if (ignoreUI[idx].target.GetComponent<UIPanel>() != null)
                        Destroy(ignoreUI[idx].target.GetComponent<UIPanel>());
                }

                if (ignoreUI[idx].target != null)
                {
                    if (ignoreUI[idx].target.GetComponent<Rigidbody>() != null)
                        Destroy(ignoreUI[idx].target.GetComponent<Rigidbody>());
                }
            }
            else
            {
                if (ignoreUI[idx].target != null)
                {
                    if (ignoreUI[idx].target.GetComponent<UIPanel>() != null)
                        ignoreUI[idx].target.GetComponent<UIPanel>().depth = ignoreUI[idx].backupDepth;
                }
            }
        }

        // Both lists are cleared after undoing, so a later call finds nothing left to undo.
        restrictionsUI.Clear();
        ignoreUI.Clear();
    }

    /// <summary>
    /// 다음 버튼을 누르면 stop된다.
    /// 시간이 오래 걸리는 작업이 필요할 시 특정 분류 내에서 사용 (일반적으로는 NextController를 이용하면 됨.)
    /// </summary>
    public void OnNextClick()
    {
        // Sets the flag that other code can poll to move the tutorial on, and stops the
        // storytelling panel if it exists.
        isNextButtonClicked = true;

        if (_storytelling != null)
            _storytelling.Stop();
    }

    /// <summary>
    /// Tutorial을 초기화 시킴.
    /// </summary>
    public void Reset()
    {
        // Gestures are stopped first (when the manager allows), then restrictions are undone and
        // storytelling is stopped and hidden. The scroll state is cleared next, and the blocker
        // and both hint objects are hidden last.
        DeactiveAllGesture();
        RestoreDepth();

        if (_storytelling != null)
        {
            _storytelling.Stop();
            _storytelling.gameObject.SetActive(false);
        }

        isAutoScrollEnd = false;
        autoScrollObject = null;

        disableObject.SetActive(false);
        controlInfoObject.SetActive(false);
        progressObject.SetActive(false);
    }

    public void Pause()
    {
        // Forwarded only to the storytelling panel; gestures and hint animations are not paused
        // here.
        if (_storytelling != null)
            _storytelling.Pause();
    }

    public void Resume()
    {
        if(_storytelling != null)
            _storytelling.Resume();
    }
    #region ACHIEVEMNET FUNCTION

    void Awake()
    {
        // Registers this object as the static instance and destroys the cheat object on every
        // awake.
        instance = this;

        GameObjectUtils.SafeDestroy(this.cheatObject);
    }

    // 업적을 완료하는 기능
    // ach_ID : 튜토리얼에 해당하는 업적 ID
    // isReward : 업적이 끝났을 때 보상 팝업을 출력할 것인가?
    // success : 업적 완료 성공시 전달할 구문
    // fail : 업적 완료 실패시 전달할 구문
    public bool DoAchievementComplete(int ach_ID, bool showRewardPopup, string success, string fail)
    {
        // Returns false without sending any event when the achievement manager is unavailable or
        // the id is unknown.
        if (!AchievementManager.available)
            return false;

        if (!AchievementManager.Exists(ach_ID))
            return false;

        // An achievement that is already rewarded sends the success event at once, with no server
        // request.
        if (MonoSingleton<AchievementManager>.instance.IsRewarded(ach_ID))
        {
            TutorialManager.instance.SendEvent(success);
            return true;
        }

        // The force-complete request is asynchronous, so true is returned right away. On a server
        // error, the callback shows the failure popup and sends the fail event. Otherwise it
        // applies the rewards and sends the success event.
        MonoSingleton<AchievementManager>.instance.RequestForceComplete(ach_ID, (result, status, rewardList) =>
        {
            if (!result.isSuccess)
            {
                UIPopupShortcut.CreateServerRequestFailed(result, null);
                TutorialManager.instance.SendEvent(fail);
                return;
            }

            RewardService.ApplyReward(rewardList);

            if (showRewardPopup)
            {
                TutorialManager.instance.SendEvent(success);
            }
            else
            {
                TutorialManager.instance.SendEvent(success);
            }
        });

        return true;
    }
    #endregion

    /// <summary>
    /// Same lookup as TryFindTargetActivity, without the depth or a result flag; targetActivity
    /// stays null when the name is neither an open panel nor an open popup.
    /// </summary>
    protected void GetTargetActivity(string targetPanelName, out GameObject targetActivity)
    {
        targetActivity = null;

        if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(targetPanelName) && !MonoSingleton<UIPopupManager>.instance.IsShowPopup(targetPanelName))
            return;

        var panel = MonoSingleton<UIPanelManager>.instance.FindPanel(targetPanelName);
        if (panel != null)
            targetActivity = panel.gameObject;
        else
        {
            var popup = MonoSingleton<UIPopupManager>.instance.GetPopupActivity(targetPanelName);

            targetActivity = popup.gameObject;
        }
    }

    /// <summary>
    /// Acts only while the game mode is the glove shop; elsewhere it returns without calling
    /// onFinished.
    /// </summary>
    public void GearItemAutoScroll(string targetPanelName, string targetObjectName, int id, string scrollViewName, SpringPanel.OnFinished onFinished)
    {
        // 글러브 상점에서만 동작하도록.
        if (GameManager.available && GameManager.instance.CheckGameMode(GameType.ShowGloveShop))
        {
            if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive(targetPanelName) && !MonoSingleton<UIPopupManager>.instance.IsShowPopup(targetPanelName))
                return;

            GameObject curActiveObject = null;
            var panel = MonoSingleton<UIPanelManager>.instance.FindPanel(targetPanelName);

            int depth = 0;

            if (panel != null)
                curActiveObject = panel.gameObject;
            else
            {
                var popup = MonoSingleton<UIPopupManager>.instance.GetPopupActivity(targetPanelName);
                depth = popup.GetComponent<UIPanel>().depth;
                curActiveObject = popup.gameObject;
            }

            GameObject scrollView = GetChildObj(curActiveObject, targetObjectName, scrollViewName);

            if (scrollView == null)
                return;

            // Only a UIRecyclingScrollView is handled; without one under that name, the call
            // returns.
            UIRecyclingScrollView recyclingScrollView = scrollView.GetComponent<UIRecyclingScrollView>();

            if (recyclingScrollView == null)
                return;

            int itemIndex = 0;

            // 글러브 전체 리스트에서 id값으로 index를 찾는다.
            List<GameItem> gearItemList = MaldivesInventory.GetItems(GameItemCategory.GEAR);
            // Every non-null gear item from the inventory is cast to GearItem and sorted
            // grade-descending with UIGloveManagePanel.Sort, so the index below is a position in
            // that order.
            List<GearItem> sortList = new List<GearItem>();

            for (int i = 0; i < gearItemList.Count; i++)
            {
                if (gearItemList[i] == null)
                    continue;

                GearItemData gearItemData = GameItemTable.Instance.GetGear(gearItemList[i].id);

                sortList.Add(gearItemList[i] as GearItem);
            }

            //필터 비교..
            UIGloveManagePanel.Sort(sortList, UIGloveShopTap.eSortOrder.GRADE_DESC);

            if (sortList != null && sortList.Count > 0)
            {
                // itemIndex stays 0 when the list is empty; FindIndex gives -1 when no item has
                // the id.
                itemIndex = sortList.FindIndex(x => (x.id == id));
            }

            // The index and onFinished are handed to the recycling view's AutoScroll.
            recyclingScrollView.AutoScroll(itemIndex, 8f, onFinished);
        }
    }

    /// <summary>
    /// With a non-empty target, the first object named target anywhere under parent is found, and
    /// then widget under it, or target itself when widget is empty. If target is not found, widget
    /// is searched for under the whole parent. The search includes inactive objects and parent
    /// itself, and returns the first name match GetComponentsInChildren yields.
    /// </summary>
    private GameObject GetChildObj(GameObject parent, string target, string widget)
    {        
        if (!string.IsNullOrEmpty(target))
        {
            GameObject subParent = GetChildObj(parent, string.Empty, target);

            if (subParent != null)
                return string.IsNullOrEmpty(widget) ? subParent : GetChildObj(subParent, string.Empty, widget);
        }

        var childList = parent.GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < childList.Length; i++)
        {
            if (childList[i].name == widget)
                return childList[i].gameObject;
        }

        return null;
    }

    private List<GameObject> GetChildObjList(GameObject parent, string widget)
    {
        // Returns null for a null parent or an empty name. Otherwise it returns a list, possibly
        // empty, of every descendant whose name equals widget, inactive ones included.
        if (parent == null || string.IsNullOrEmpty(widget))
            return null;

        List<GameObject> findList = new List<GameObject>();

        var childList = parent.GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < childList.Length; i++)
        {
            if (childList[i].name != widget)
                continue;

            findList.Add(childList[i].gameObject);
        }

        return findList;
    }
}

/*
 * Builds the event popup. OnCreate does nothing unless the event system is available; otherwise it
 * sets up the greeting label and NPC art and, half a second later, creates one slot per shown
 * event. Each event info is mapped to its slot object: active events are initialised with
 * OnEventExpired as their callback, and inactive ones are hidden and kept in a reserved set. A
 * coroutine polls that set every second and shows events that have become active. OnEventExpired
 * destroys invalid events or moves inactive ones back into the set, and the grid is repositioned
 * after each change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro.Event;
using Marlboro.Xml;
using Marlboro.StringTable;
using Marlboro.GameAuth;

public class UIGameEventPopup : UIPopupActivity
{
    [SerializeField]
    private UILabelHelper _descLabel;

    [SerializeField]
    private UIGrid _prefabGrid;

    [SerializeField]
    private string _prefabName;

    [SerializeField]
    private GameObject parentObj;

    [SerializeField]
    private GameObject noticeButton;

    private MaldivesEvent _eventInstance;

    /// <summary>
    /// Maps each event info to its slot object; adding the same info twice would make
    /// Dictionary.Add throw.
    /// </summary>
    private Dictionary<InGameEventInfo, GameObject> events = new Dictionary<InGameEventInfo, GameObject>();

    private HashSet<InGameEventInfo> reservedEvents = new HashSet<InGameEventInfo>();

    /// <summary>
    /// Scratch list for removals, reused so the HashSet is not changed while it is being
    /// enumerated.
    /// </summary>
    private List<InGameEventInfo> removeCache = new List<InGameEventInfo>();

    public override void OnCreate(Intent it)
    {
        if (!MaldivesEvent.Available)
        {
            return;
        }

        _eventInstance = MaldivesEvent.Instance;
        InitUIData();
        // InitSlot runs through Invoke by method name, so renaming it breaks the delayed call.
        Invoke("InitSlot", 0.5f);
    }

    public override void OnClose()
    {

    }

    private void CheckReservedEvents()
    {
        if (reservedEvents.Count == 0)
        {
            return;
        }

        var iter = reservedEvents.GetEnumerator();
        while (iter.MoveNext())
        {
            var eventInfo = iter.Current;

            // Events that are still inactive stay reserved for the next poll.
            if (!eventInfo.CheckActive())
            {
                continue;
            }

            GameObject obj = null;
            events.TryGetValue(eventInfo, out obj);
            obj.SetActive(true);

            var slot = obj.GetComponent<UIGameEventSlot>();
            if (slot != null)
            {
                slot.Init(eventInfo, OnEventExpired);
            }

            removeCache.Add(eventInfo);
        }

        if (removeCache.Count == 0)
        {
            return;
        }

        for (int idx = 0; idx < removeCache.Count; idx++)
        {
            reservedEvents.Remove(removeCache[idx]);
        }

        removeCache.Clear();

        Reposition();
    }

    private void InitUIData()
    {
        if (_descLabel != null)
        {
            _descLabel.DoRefresh(PCDataManager.instance.userName);
        }

        if (parentObj != null)
        {
            var mesh2d = Mesh2DAnimation.CreateMesh2DAnimation("Ch_Npc_Ringgirl_01", parentObj);
            if (mesh2d != null)
            {
                mesh2d.transform.localScale = new Vector3(11, 11, 1);
                mesh2d.transform.localRotation = Quaternion.Euler(new Vector3(0,180f,0));
                var anim = mesh2d.GetComponent<Mesh2DAnimation>();
                if (anim != null)
                {
                    anim.SetActiveMouth(false);
                }
            }
        }

        if (NorveVan.NorveVanHelper.IsReveiwVersion && noticeButton != null)
        {
            noticeButton.SetActive(false);
            Reposition();
        }
    }

    private void InitSlot()
    {
        var eventes = _eventInstance.GetEventList();
        for (int idx = 0; idx < eventes.Count; idx++)
        {
            var info = eventes[idx];
            // Events flagged not to show get no slot at all, so they are never reserved or polled.
            if (!info.isShow)
            {
                continue;
            }

            var slotObj = CreateSlot();
            if (slotObj == null)
            {
                continue;
            }

            AddEvent(slotObj, info);
        }

        Reposition();

        // Stopping by name first keeps a single poller running if InitSlot runs again.
        StopCoroutine("UpdateReserveEvent");
        StartCoroutine("UpdateReserveEvent");
    }

    private GameObject CreateSlot()
    {
        if (string.IsNullOrEmpty(_prefabName))
        {
            return null;
        }

        var path = Constants.instance.GetPrefabPath(eUISourceType.UIITEM, _prefabName);
        return GameObjectUtils.AttatchObject(_prefabGrid.transform, path);
    }

    private void AddEvent(GameObject obj, InGameEventInfo info)
    {
        // Objects without a UIGameEventSlot stay in the grid but are never tracked.
        var slot = obj.GetComponent<UIGameEventSlot>();
        if (slot == null)
        {
            return;
        }

        var isActivate = info.CheckActive();

        // Inactive events still get a map entry, so CheckReservedEvents can find their object
        // later.
        obj.SetActive(isActivate);

        events.Add(info, obj);
        if (isActivate)
        {
            slot.Init(info, OnEventExpired);
        }
        else
        {
            ReserveEvent(obj, info);
        }
    }

    private void ReserveEvent(GameObject obj, InGameEventInfo info)
    {
        reservedEvents.Add(info);
    }

    private IEnumerator UpdateReserveEvent()
    {
        var updateTermSec = 1f;
        while (true)
        {
            // Loops forever; polling stops only when the coroutine is stopped or the object is
            // disabled or destroyed.
            yield return this.WaitForRealSeconds(updateTermSec);

            CheckReservedEvents();
        }
    }

    private void OnEventExpired(InGameEventInfo eventInfo)
    {
        if (eventInfo == null)
        {
            return;
        }

        GameObject eventObj = null;
        events.TryGetValue(eventInfo, out eventObj);
        
        // There are three outcomes. An event that is no longer valid loses its object and map
        // entry for good. A valid but currently inactive one is hidden and reserved until it
        // becomes active again. One that is still active is left as is.
        if (!eventInfo.CheckValid())
        {
            GameObjectUtils.SafeDestroy(eventObj);
            events.Remove(eventInfo);
        }
        else if (!eventInfo.CheckActive())
        {
            eventObj.SetActive(false);
            ReserveEvent(eventObj, eventInfo);
        }

        Reposition();
    }

    private void Reposition()
    {
        if (_prefabGrid != null)
        {
            _prefabGrid.Reposition();
        }
    }

    public void OnNoticeClick()
    {
        if (NorveVan.NorveVanHelper.hasWebNotice) {
            PlatformType platorm = PCDataManager.instance.platform;
            string uid = PCDataManager.instance.UID;
            long idx = PCDataManager.instance.MEMBER_IDX;
            return;
        }

        // Shows the loaded notices when there are any; otherwise shows a common popup with the
        // DontShowNotice title and description from the string table.
        int count = NorveVan.NorveVanHelper.LoadNotices();
        if (count > 0)
        {
            NorveVan.NorveVanHelper.ShowNotices();
        }
        else 
        {
            string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_DontShowNotice_Title");
            string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_DontShowNotice_Desc");
            UIPopupUtil.ShowCommonPopup(title, desc);
        }
    }

    public void OnAttendClick()
    {
        // The stamp popup opens only when the stamp system is available and has both info and at
        // least one item; otherwise a guide popup is shown instead.
        if (!MaldivesStamp.Available ||
            MaldivesStamp.Instance.stampInfo == null ||
            MaldivesStamp.Instance.stampItems == null ||
            MaldivesStamp.Instance.stampItems.Count <= 0)
        {
            UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Event_NoneAttendGuide_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Event_NoneAttendGuide_Desc"));
            return;
        }

        Intent it = new Intent();
        it["CONFIRM"] = true;
        UIPopupUtil.ShowPopup("UIStampPopup", it);
    }
}

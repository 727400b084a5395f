/*
 * Binds one row of the joinable-group list to a group's info. It loads the mark from the manager's
 * mark path plus the group's symbol id, shows name, notice and member count against the member
 * limit, and shows either the auto-join or the manual-join marker. A row tap goes to the callback
 * given at setup. The info button opens the group's info popup unless one is already open.
 */
using UnityEngine;
using Marlboro;
using Marlboro.GameCustomData;
using Marlboro.Clan;
using Marlboro.Xml;
using Champion.UI;

public class UIClanListItem : MonoBehaviour {

    [SerializeField]
    private UITexture _clanMark;
    [SerializeField]
    private UILabelHelper _clanNameLabel;
    [SerializeField]
    private UILabelHelper _clanDescLabel;
    [SerializeField]
    private UILabelHelper _memberCountLabel;
    [SerializeField]
    private GameObject _objAutoJoin;
    [SerializeField]
    private GameObject _objManualJoin;

    private UIClanMainPanel _clanMainPanel;

    [HideInInspector]
    public ClanInfo info { get; private set; }

    public delegate void EventDelegate(UIClanListItem item);

    private UIClanListItem.EventDelegate onClick;

    public void SetClanInfo(ClanInfo clanInfo, UIClanMainPanel clanMainPanel, UIClanListItem.EventDelegate click = null)
    {
        // Activates the row, so a reused hidden row shows again.
        gameObject.SetActive(true);

        info = clanInfo;
        
        string markImagePath = string.Format("{0}{1}", ClanManager.instance.ClanMarkPath, info.SymbolMarkId);

        _clanMark.SetTexture(markImagePath);
        _clanNameLabel.DoRefresh(info.Name);
        _clanDescLabel.DoRefresh(info.Notice);
        int maxMemberCnt = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
        _memberCountLabel.DoRefresh(info.MemberCount, maxMemberCnt);

        // Exactly one of the two join markers is visible, chosen by the group's auto-join flag.
        _objAutoJoin.SetActive(info.AutoJoin);
        _objManualJoin.SetActive(!info.AutoJoin);
        _clanMainPanel = clanMainPanel;

        onClick = click;
    }

    public void OnItemClick()
    {
        // Does nothing when no click callback was given at setup.
        if (onClick != null)
        {
            onClick(this);
        }
    }

    public void OnClanInfo()
    {
        string popupName = "ClanInfoPopup";

        // Opens the popup only if it isn't already showing, passing the group's index, this row's
        // parent panel and its info.
        if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName) == false)
        {
            Intent intent = new Intent();
            intent.AddIntentData<long>("CLAN_IDX", info.ClanIdx);
            intent.AddIntentData<UIClanMainPanel>("PARENT", _clanMainPanel);
            intent.AddIntentData<ClanInfo>("CLAN_INFO", info);
            UIPopupUtil.ShowPopup(popupName, intent, true);
        }
    }
}

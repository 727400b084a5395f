/*
 * Drives the clan recommendation and search tab. Init reads the parent panel from Parcel, then
 * either requests the recommended list from ClanManager or sizes the scroll view from the list the
 * manager already has. It also resets the search field and disables the search button. Rows are
 * filled from ClanManager's recommendList. Selecting a row or finding a clan by name opens the
 * clan info popup with the clan's index, info and parent panel. Input length gates both the search
 * button and the search call.
 */
using UnityEngine;
using Marlboro;
using Marlboro.Clan;
using Marlboro.Xml;
using MaldivesUnity;
using System.Collections.Generic;
using Champion.UI;

public class UIClanRecommendTab : UITabActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;
    [SerializeField]
    private UIInput _input;
    [SerializeField]
    private UILabel _labelInput;
    [SerializeField]
    private UILabel _searchResultLabel;
    [SerializeField]
    private UICustomButton _searchButton;
    [SerializeField]
    private GameObject _titleDefault;
    [SerializeField]
    private GameObject _titleSearchResult;

    private UIClanMainPanel _clanMainPanel;
    ClanManager cm;

    public void Init()
    {
        // The parent panel comes from the tab's Parcel under "PARENT" and is passed on to rows and
        // popups.
        _clanMainPanel = this.Parcel["PARENT"] as UIClanMainPanel;
        cm = MonoSingleton<ClanManager>.instance;
        
        // A null list triggers a request. A non-empty list fills the scroll view at once. An empty
        // list leaves the scroll view as it is.
        if (cm.recommendClanList == null)
        {
            cm.GetClanRecommendList(OnClanRecommendList);
        }
        else if (cm.recommendClanList.Count > 0)
        {
            _scrollView.Initialization(cm.recommendClanList.Count, OnScrolling);
        }

        // The search UI is reset on every entry, so the button stays disabled until OnInputChange
        // sees valid text.
        _searchButton.isEnabled = false;
        ShowNoClan();
        _input.value = string.Empty;
        _labelInput.text = BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Clan_ClanSearchTextField_Guide");
    }

    public void OnClanRecommendList(MaldivesResult result, List<ClanInfo> clanList)
    {
        // A failed request leaves the view unchanged, and a successful empty result initializes no
        // rows.
        if (result.isSuccess)
        {
            if (clanList.Count > 0)
            {
                _scrollView.Initialization(clanList.Count, OnScrolling);
            }
            ShowClanRecommend();
        }
    }

    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        var listItem = item.GetComponent<UIClanListItem>();
        if (listItem == null)
        {
            return;
        }

        // Rows are read from ClanManager's recommendClanList by index.
        var info = cm.recommendClanList[index];
        listItem.SetClanInfo(info, _clanMainPanel, OnJoinClan);
    }

    private void OnJoinClan(UIClanListItem selected)
    {
        if (selected == null)
        {
            return;
        }

        string popupName = "ClanInfoPopup";
        if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName) == false)
        {
            Intent intent = new Intent();
            intent.AddIntentData("CLAN_IDX", selected.info.ClanIdx);
            // The parent panel is passed along with the clan so the popup can work with the main
            // clan panel.
            intent.AddIntentData("PARENT", _clanMainPanel);
            intent.AddIntentData("CLAN_INFO", selected.info);
            UIPopupUtil.ShowPopup(popupName, intent, true);
        }
    }

    public void OnSearchButton()
    {
        // Invalid input shows a toast and sends no request; the same check controls the search
        // button.
        if(IsValidInput() == false)
        {
            var toast = Toast.Create(BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Social_Popup_Search_AddFriendFail"));
            toast.Show();
            return;
        }

        MonoSingleton<ClanManager>.instance.SearchClan(_input.value, (MaldivesResult result, ClanInfo searchClanInfo) =>
        {
            if (result.isSuccess)
            {
                // A successful search that returns no clan shows the "no clan" toast instead of a
                // popup.
                if (searchClanInfo != null)
                {
                    string popupName = "ClanInfoPopup";
                    if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName) == false)
                    {
                        Intent intent = new Intent();
                        intent.AddIntentData("CLAN_IDX", searchClanInfo.ClanIdx);
                        intent.AddIntentData("PARENT", _clanMainPanel);
                        intent.AddIntentData("CLAN_INFO", searchClanInfo);
                        UIPopupUtil.ShowPopup(popupName, intent, true);
                    }
                }
                else
                {//빈값
                    var toast = Toast.Create(BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Clan_ClanSearchResult_NoClan"));
                    toast.Show();
                    return;
                }
            }
            else
            {
                return;
            }
        });
    }

    public void OnInputChange()
    {
        if(IsValidInput())
        {
            _searchButton.isEnabled = true;
        }
        else
        {
            _searchButton.isEnabled = false;
        }
    }

    /// <summary>
    /// Accepts 2 to 16 characters. For example, "A" (1) is rejected, "AB" (2) passes, and a
    /// 17-character name is rejected.
    /// </summary>
    private bool IsValidInput()
    {
        if (_input == null)
        {
            return false;
        }

        if (_input.value.Length < 2 || _input.value.Length > 16)
        {
            return false;
        }

        return true;
    }

    private void ShowClanRecommend()
    {
        _scrollView.gameObject.SetActive(true);
        _searchResultLabel.gameObject.SetActive(false);
    }

    private void ShowNoClan()
    {
        _scrollView.gameObject.SetActive(true);
        _searchResultLabel.gameObject.SetActive(false);
    }

    public override void OnClose()
    {
    }

    public override void OnEnterPanel()
    {
        Init();
    }

    public override void OnLeavePanel()
    {

        // The search text and button are cleared when leaving, so the next visit starts blank.
        _input.value = string.Empty;
        _searchButton.isEnabled = false;
    }
}

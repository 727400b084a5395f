/*
 * Changes the clan's emblem for hard currency. On open, the current emblem is marked with both
 * highlight objects and the change button is disabled. Picking an emblem enables the button only
 * when it differs from the current one. OnChangeBtn runs the currency check, sends ChangeClanMark
 * with the chosen name, and on the reply invokes the SUCCESS callback from the Intent and closes.
 */
using System;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Xml;
using Champion.UI;
using Marlboro.Shop;
using Marlboro.Clan;
using Marlboro.GameCustomData;

public class UIClanMarkChangePopup : UIPopupActivity
{
    [SerializeField]
    UILabelHelper _price;
    [SerializeField]
    GameObject _markList;
    [SerializeField]
    Champion.UI.UICustomButton _changeButton;

    UIClanManagementInfoTab _parentPanel;

    int _curMark = -1;

    string[] _strMark = { "clanmark1", "clanmark2", "clanmark3", "clanmark4", "clanmark5", "clanmark6", "clanmark7", "clanmark8" };

    /// <summary>
    /// Index of the current emblem as a string, matched against the button object names.
    /// </summary>
    string _prefabName;
    /// <summary>
    /// Emblem name picked last; this is what is sent to ChangeClanMark.
    /// </summary>
    string _selectName;

    System.Action _success;

    public override void OnCreate(Intent it)
    {
        _parentPanel = it["PARENT"] as UIClanManagementInfoTab;

        _success = it["SUCCESS"] as System.Action;

        InitMarkList();

        string curMarkName = MonoSingleton<ClanManager>.instance.clanInfo.SymbolMarkId;

        // Maps the clan's SymbolMarkId to its index, e.g. "clanmark3" gives "2". If no name
        // matches, _prefabName stays null and, since CompareTo(null) on a string is positive, no
        // button is marked.
        for (int i = 0; i < _strMark.Length; i++)
        {
            if (curMarkName.CompareTo(_strMark[i]) == 0)
            {
                _prefabName = i.ToString();
                break;
            }
        }

        foreach (var v in _markList.GetComponentsInChildren<UIClanCreateMarkItem>())
        {
            if (v.name.CompareTo(_prefabName) == 0)
            {
                v.selectObj.SetActive(true);
                // beforeSelectObj is set only here, and InitMarkList clears only selectObj, so the
                // current emblem keeps this marker while the user picks others.
                v.beforeSelectObj.SetActive(true);
                break;
            }
        }

        _changeButton.isEnabled = false;

        _price.DoRefresh(BaseTable<int, Marlboro.GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChangeMarkCost());
    }
    
    public override void OnClose()
    {

    }

    public void InitMarkList()
    {
        foreach (var v in _markList.GetComponentsInChildren<UIClanCreateMarkItem>())
        {
            v.selectObj.SetActive(false);
        }
    }

    public void OnMarkSelect(GameObject obj)
    {
        InitMarkList();
        var v = obj.GetComponent<UIClanCreateMarkItem>();
        if (v != null)
        {
            v.selectObj.SetActive(true);
        }
        // The button object name must be the index, as in the create popup.
        _curMark = int.Parse(obj.name);

        _selectName = _strMark[_curMark];

        bool result = true;
        string curMarkName = MonoSingleton<ClanManager>.instance.clanInfo.SymbolMarkId;
        for (int i = 0; i < _strMark.Length; i++)
        {
            // The button is disabled when the pick equals the current emblem, e.g. a current
            // clanmark2 with object "1" clicked.
            if (curMarkName.CompareTo(_selectName) == 0)
            {
                result = false;
                break;
            }
        }

        _changeButton.isEnabled = result;
    }

    public void OnChangeBtn()
    {        
        int cost = BaseTable<int, Marlboro.GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChangeMarkCost();
        // The server request is sent only from inside the currency check's callback.
        ResourceShortage.CheckHardCurrency(cost, () =>
        {
            MonoSingleton<ClanManager>.instance.ChangeClanMark(_selectName, (MaldivesUnity.MaldivesResult result, ClanInfo packet_clanInfo) =>
            {
                _success.Invoke();
                OnCancel();

            });
        });        
    }
}

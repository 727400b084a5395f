/*
 * Shows the clan creation form: the creation cost and currency icon from GameCustomTable, a name
 * field and eight emblem buttons. Clicking an emblem stores its index in _curMark, and OnInputText
 * enables OK only for names of 2 to 16 characters. OnCreateBtn checks the name and emblem, runs
 * the soft currency check and then sends CreateClan to ClanManager with a random welcome notice.
 * When the reply arrives, OnResult refreshes the parent panel and closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Champion.UI;
using Marlboro.StringTable;
using Marlboro.Clan;
using Marlboro.Xml;
using Marlboro.GameCustomData;
using Marlboro.Constants;

public class UIClanCreatePopup : UIPopupActivity
{
    [SerializeField]
    UIInput _nameInput;
    [SerializeField]
    UILabelHelper _price;
    [SerializeField]
    GameObject _markList;
    [SerializeField]
    Champion.UI.UICustomButton _okBtn;

    [SerializeField]
    UISprite _priceIcon;

    [SerializeField]
    GameObject _objFirst;

    UIClanMainPanel _parentPanel;

    /// <summary>
    /// Index into _strMark, or -1 while no emblem is picked; OnCreate picks _objFirst, so it is set
    /// from the start.
    /// </summary>
    int _curMark = -1;

    string[] _strMark = { "clanmark1", "clanmark2", "clanmark3", "clanmark4", "clanmark5", "clanmark6", "clanmark7", "clanmark8" };

    public override void OnCreate(Intent it)
    {
        _parentPanel = it["PARENT"] as UIClanMainPanel;

        int cost = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanCreateCost();
        bool type = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanCreateCostCashType();
        _price.DoRefresh(cost);

        string iconName = MarlboroExtension.GetPriceIconName(Marlboro.Xml.BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanCreateCostCashTypeString());
        _priceIcon.spriteName = iconName;

        // Selecting the default emblem first means _curMark is valid before the user clicks
        // anything.
        OnMarkSelect(_objFirst);

        // Runs once so the OK button state matches the starting text.
        OnInputText();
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

    public void OnCreateBtn()
    {
        int cost = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanCreateCost();
        bool type = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanCreateCostCashType();

        // Each guard shows a toast only when the string table returns text for the key, and it
        // returns either way.
        if (string.IsNullOrEmpty(_nameInput.value))
        {
            string str = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("ToastPopup_CharacterCreate_SameNickname_Des");
            if (!string.IsNullOrEmpty(str))
            {
                Toast toast = Toast.Create(str);
                toast.Show();
            }
            return;
        }

        if (_curMark < 0)
        {
            string str = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("ToastPopup_CharacterCreate_SameNickname_Des");
            if (!string.IsNullOrEmpty(str))
            {
                Toast toast = Toast.Create(str);
                toast.Show();
            }
            return;
        }

        // The first callback creates with "G" and the second with "C"; CreateClan turns that into
        // the boolean it passes first.
        ResourceShortage.CheckSoftCurrency(cost, 
        () => {
            CreateClan("G");
        },
        () => {
            CreateClan("C");
        });
    }

    protected void CreateClan(string type)
    {
        string[] msg = new string[]{
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Clan_AutoNotice_1.000"),
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Clan_AutoNotice_2.000"),
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Clan_AutoNotice_3.000")
        };
        // The int overload of RandomRange excludes the upper bound, so this yields 0, 1 or 2, one
        // index per notice.
        int rand = UnityEngine.Random.RandomRange(0, msg.Length);
        MonoSingleton<ClanManager>.instance.CreateClan(type == "C", _nameInput.value, _strMark[_curMark], msg[rand], true, OnResult);
    }

	public void OnResult()
	{
		// The parent is refreshed before the popup closes.
		_parentPanel.OnRefresh(true);

		OnCancel();
	}

    public void OnMarkSelect(GameObject obj)
    {
        // Clears every highlight first, so only the clicked emblem stays marked.
        InitMarkList();
        var v = obj.GetComponent<UIClanCreateMarkItem>();
        if (v != null)
        {
            v.selectObj.SetActive(true);
        }
        // Emblem buttons must be named by their index, e.g. an object named "2" picks "clanmark3";
        // a non-numeric name makes int.Parse throw FormatException.
        _curMark = int.Parse(obj.name);
    }

    public void OnInputText()
    {
        int cnt = _nameInput.value.Length;

        // Counts UTF-16 characters: "A" disables the button, "AB" enables it, and 17 characters
        // disable it again.
        _okBtn.isEnabled = cnt > 1 && cnt <= 16;
    }
}

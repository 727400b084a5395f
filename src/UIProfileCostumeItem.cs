/*
 * One costume slot in the profile costume tab. It shows the costume's icon or, when no icon is
 * set, its localized category name. It keeps the data it was given and reports clicks back to the
 * owning panel, which then calls SetHighlight on every slot.
 */
using System.Collections.Generic;
using Marlboro;
using Marlboro.Common;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIProfileCostumeItem : MonoBehaviour
{
    [SerializeField] private UITexture _costumeIcon;
    [SerializeField] private UILabel _costumeTypeName;
    [SerializeField] private GameObject _highlightObj;
    
    public CostumeItemData costumeItemData
    {
        // The panel compares this by reference to decide which slot is highlighted.
        get { return _itemData; }
    }
    
    private CostumeItemData _itemData;
    private UIProfileCostumeTabPanel _targetPanel;
    
    public void Initialization(CostumeItemData itemData, bool isDefault, UIProfileCostumeTabPanel targetPanel)
    {
        _itemData = itemData;
        _targetPanel = targetPanel;
        if (itemData != null)
        {
            // A default costume gets no icon, which makes the category label appear below.
            _costumeIcon.mainTexture = isDefault ? null : itemData.itemID.GetResourceIcon();
            // The category label is built from the key "Common_Costume_" plus the type name, e.g.
            // "Common_Costume_Hat", wrapped in the row colour pattern.
            _costumeTypeName.text = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format( "Scene_Profile_CostumeTap_CostumeRowCategory_Color",
                BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(string.Format("Common_Costume_{0}", itemData.costumeType.ToString())));
        }
        
        // The label stands in whenever the icon texture is empty, whether the costume is default
        // or no icon came back for it.
        _costumeTypeName.cachedGameObject.SetActive(_costumeIcon.mainTexture == null);
    }

    public void OnCostumeClick()
    {
        if (_targetPanel == null)
        {
            // Slots that were never given a panel ignore clicks.
            return;
        }
        _targetPanel.OnSelectedCostume(_itemData);
    }

    public void SetHighlight(bool isOn)
    {
        if (_highlightObj == null)
        {
            return;
        }
        _highlightObj.SetActive(isOn);
    }
}

/*
 * On entering, it reads the costume inventory and the own-profile flag from the tab's Parcel and
 * resets the name and description labels. It then gives each configured slot row the first costume
 * of its type. The Tattoo row is selected automatically, and slot clicks come back to
 * OnSelectedCostume, which moves the highlight and writes the chosen costume's localized name and
 * description. Three effect types count as default when their item ID equals a value from the
 * constants table. Default costumes show no icon and hide the name and description.
 */
using System;
using System.Collections.Generic;
using Marlboro;
using Marlboro.Constants;
using Marlboro.CostumeSet;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;
using UnityEngine.Serialization;

public class UIProfileCostumeTabPanel : UITabActivity
{
    /// <summary>
    /// Inspector pairing of a costume category with the slot widget that displays it; rows are
    /// matched to costumes by this type.
    /// </summary>
    [Serializable]
    public class uiCostumeData
    {
        public CostumeType type;
        public UIProfileCostumeItem item;
    }

    [SerializeField] private UILabel _costumeName;
    [SerializeField] private UILabel _costumeDesc;
    [SerializeField] private GameObject _costumeBtnObj;

    [SerializeField] private List<uiCostumeData> uiCostumeDataList = new List<uiCostumeData>();
    /// <summary>
    /// Default item IDs per costume type, read once from the constants table and kept for the
    /// panel's lifetime.
    /// </summary>
    private Dictionary<CostumeType, double> defaultCostumeIds = new Dictionary<CostumeType, double>();
    
    private List<CostumeItemData> myCostumeItemDataList;
    private CostumeItemData _currentSelectedItem;
    private CostumeSetInfoExt _costumeSetInfoExt;
    /// <summary>
    /// Keeps its previous value when the parcel lacks the key.
    /// </summary>
    private bool _isMyProfile;

    public override void OnEnterPanel()
    {
        myCostumeItemDataList = null;
        if (Parcel.Contains("COSTUMES"))
        {
            var costumeItemList = (List<InventoryItem>)Parcel["COSTUMES"];
            if (costumeItemList != null && costumeItemList.Count > 0)
            {
                myCostumeItemDataList = GameItemManager.GetCostumeItemData(costumeItemList);
            }
        }

        if (Parcel.Contains("IS_MY_PROFILE"))
        {
            _isMyProfile = (bool)Parcel["IS_MY_PROFILE"];
        }
        
        // The costume button appears only on the viewer's own profile.
        _costumeBtnObj.gameObject.SetActive(_isMyProfile);

        // Initialization must run first. It clears the selection and labels that
        // RefreshProfileCostumes then refills through the Tattoo selection.
        Initialization();
        RefreshProfileCostumes();
    }

    void Initialization()
    {
        _costumeName.text = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Costum_Base_Description");
        _costumeDesc.text = string.Empty;
        
        _currentSelectedItem = null;
        // The Count check makes the fill happen once, since a second Add with the same key would
        // throw. It is skipped while the constants table is missing, and a later entry retries it.
        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance != null && defaultCostumeIds.Count == 0)
        {
            defaultCostumeIds.Add(CostumeType.Tattoo, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.Defaut_Costume_Tattoo));
            defaultCostumeIds.Add(CostumeType.Weapon_Skin, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.Defaut_Costume_Weapon_Skin));
            defaultCostumeIds.Add(CostumeType.Pickaxe_Skin, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.Defaut_Costume_Pickaxe_Skin));
            defaultCostumeIds.Add(CostumeType.Hat, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.Defaut_Costume_Hat));
            defaultCostumeIds.Add(CostumeType.Face, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.Defaut_Costume_Face));
            defaultCostumeIds.Add(CostumeType.Effect_Coin, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.Defaut_Costume_Effect_Coin));
            defaultCostumeIds.Add(CostumeType.Effect_Destroy, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.Defaut_Costume_Effect_Destroy));
            defaultCostumeIds.Add(CostumeType.Effect_Lucky, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.Defaut_Costume_Effect_Lucky));
        }
    }

    void RefreshProfileCostumes()
    {
        // With no costumes, rows keep their previous state and the name label keeps the base
        // description set by Initialization.
        if (myCostumeItemDataList == null || myCostumeItemDataList.Count <= 0)
        {
            return;
        }
        
        for (int i = 0; i < uiCostumeDataList.Count; i++)
        {
            var uiData = uiCostumeDataList[i];
            if(uiData == null)
                continue;
            
            // Find returns the first costume of the row's type or null. A second costume of the
            // same type is ignored, and a missing type leaves the row untouched.
            var data = myCostumeItemDataList.Find(x =>
            {
                return x.costumeType == uiData.type;
            });
            
            if(data == null)
                continue;
            
            uiData.item.Initialization(data, isDefaultCostume(uiData, data), this);
            if (uiData.type == CostumeType.Tattoo)
            {
                // Selecting Tattoo here makes it the costume described when the tab opens.
                OnSelectedCostume(data);
            }
        }
    }

    private bool isDefaultCostume(uiCostumeData uiData, CostumeItemData itemData)
    {
        // Only the three effect types can be default; any other type returns false even if its ID
        // matches a stored default.
        if (itemData.costumeType == CostumeType.Effect_Lucky 
            || itemData.costumeType == CostumeType.Effect_Destroy 
            || itemData.costumeType == CostumeType.Effect_Coin)
        {
            // Looked up by the row's type, which equals the item's type because rows are matched
            // by type. The stored double is truncated to int before comparing, e.g. 2001.0 becomes
            // 2001.
            double defaultId;
            return defaultCostumeIds.TryGetValue(uiData.type, out defaultId) && (int)defaultId == itemData.itemID;
        }
        
        return false;
    }

    public void OnSelectedCostume(CostumeItemData selectedItem)
    {
        if(selectedItem == null)
            return;

        uiCostumeData targetUIData = null;
        _currentSelectedItem = selectedItem;
        for (int i = 0; i < uiCostumeDataList.Count; i++)
        {
            // A reference comparison, so only the slot holding this exact data object lights up.
            uiCostumeDataList[i].item.SetHighlight(uiCostumeDataList[i].item.costumeItemData == selectedItem);
            if (uiCostumeDataList[i].type == selectedItem.costumeType)
            {
                targetUIData = uiCostumeDataList[i];
            }
        }

        _costumeName.cachedGameObject.SetActive(!isDefaultCostume(targetUIData, selectedItem));
        _costumeDesc.cachedGameObject.SetActive(!isDefaultCostume(targetUIData, selectedItem));
        
        // The colour pattern takes two values: the category string and the item's localized name
        // from nameID.
        _costumeName.text = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format( "Scene_Profile_CostumeTap_SelectCostumeName_Color",
            BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(string.Format("Common_Costume_{0}", selectedItem.costumeType.ToString())),
            BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(selectedItem.nameID));
        // The description key is built from type and ID, e.g. a Hat with ID 3001 looks up
        // "Common_Hat_Des_3001".
        _costumeDesc.text = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Scene_Profile_CostumeTap_SelectCostumeDesc_Color",
            BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(string.Format("Common_{0}_Des_{1}", selectedItem.costumeType.ToString(), selectedItem.itemID)));
    }

    public override void OnLeavePanel()
    {
    }

    public override void OnClose()
    {
    }
}

/*
 * Manages badges over a glove icon: a level badge, a "new" badge and a not-a-material marker. Init
 * stores the item and refreshes all three. ClickItem and RefreshNewSprite read that stored item
 * later, so Init must have run first. Badge objects are created from prefabs on first need and
 * then reused or hidden rather than created again.
 */
using System.Collections.Generic;
using UnityEngine;
using MaldivesUnity.UI;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.Common;
using Marlboro.Xml;
using Marlboro.StringTable;
using Marlboro.GameItem;

public class UIGloveOverlayMark : MonoBehaviour
{
    [SerializeField]
    protected Transform levelIconParent;

    [SerializeField]
    protected Transform newIconParent;

    [SerializeField]
    protected Transform notMaterial;

    private GameObject newIcon;
    private GameObject levelIcon;
    private GearItem gloveItem;
    private GearItemData gloveItemData;

    /// <summary>
    /// A null item returns with any earlier item and badges left as they were; gloves in a slot
    /// skip the new badge.
    /// </summary>
    public void Init(GearItem item, bool isSlotGlove = false)
    {
        if (item == null)
            return;
        
        gloveItem = item;

        RefreshLevel();        

        if(isSlotGlove == false)
        {
            RefreshNewSprite();
        }

        RefreshNotMaterial();
    }

    /// <summary>
    /// Acts only once a new badge has been created. It records the serial number's key and then
    /// checks the item again to decide whether the badge stays.
    /// </summary>
    public void ClickItem()
    {
        if (newIcon != null)
        {
            SetGloveNewMark(gloveItem.sn);
            RefreshNewSprite();
        }
    }

    /// <summary>
    /// Shows the max text once the level reaches the upgrade cap; a cap of 10 with level 10 shows
    /// LvMax, while level 7 shows the level string. The label and its outline always get the same
    /// text.
    /// </summary>
    private void RefreshLevel()
    {
        if (levelIcon == null)
        {            
            CreateLevelIcon(gloveItem);       
        }
        else
        {
            levelIcon.transform.Find("label_level").GetComponent<UILabel>().text = CommonLogicFunc.GetGearCurMaxUpgradeLevel(gloveItem) <= gloveItem.level ? BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_GlovesIcon_LvMax") :GetGloveLevelString(gloveItem.level);
            levelIcon.transform.Find("label_levelOutline").GetComponent<UILabel>().text = CommonLogicFunc.GetGearCurMaxUpgradeLevel(gloveItem) <= gloveItem.level ? BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_GlovesIcon_LvMax") : GetGloveLevelString(gloveItem.level);
        }
    }

    private void RefreshNotMaterial()
    {
        if (notMaterial == null)
            return;
      
        notMaterial.gameObject.SetActive(gloveItem.NotMaterial);        
    }

    /// <summary>
    /// The prefab must have children named label_level and label_levelOutline, or Find returns
    /// null.
    /// </summary>
    private void CreateLevelIcon(GearItem Item)
    {
        string ItemPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveLevelIcon");
        levelIcon = GameObjectUtils.AttatchObject(levelIconParent, ItemPath);
        levelIcon.transform.Find("label_level").GetComponent<UILabel>().text = CommonLogicFunc.GetGearCurMaxUpgradeLevel(Item) <= Item.level ? BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_GlovesIcon_LvMax") : GetGloveLevelString(Item.level);
        levelIcon.transform.Find("label_levelOutline").GetComponent<UILabel>().text = CommonLogicFunc.GetGearCurMaxUpgradeLevel(Item) <= Item.level ? BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_GlovesIcon_LvMax") : GetGloveLevelString(Item.level);
    }    

    /// <summary>
    /// The value is written only when the key is unset, so repeated clicks leave an existing value
    /// alone.
    /// </summary>
    private void SetGloveNewMark(long sn)
    {
        string key = string.Format("GloveNewMark_{0}", sn);
        string value = CommonUtil.GetString(key, string.Empty);

        if (string.IsNullOrEmpty(value))
        {
            CommonUtil.SetString(key, false.ToString());
        }       
    }

    /// <summary>
    /// An existing badge is shown again instead of creating another instance.
    /// </summary>
    private void CreateNewIcon()
    {
        if (newIcon != null)
        {
            newIcon.SetActive(true);
            return;
        }

        string itemPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveNewIcon");
        newIcon = GameObjectUtils.AttatchObject(newIconParent, itemPath);       
    }

    public void RefreshNewSprite()
    {
        var isNew = MonoSingleton<GameItemManager>.instance.IsNewGearItem(gloveItem.sn);

        if (isNew)
        {
            CreateNewIcon();
        }
        else
        {
            if(newIcon != null)
            {
                newIcon.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Formats gloveItem.level with the Icon_Equip_Lv string id.
    /// </summary>
    private string GetGloveLevelString(int level)
    {
        return BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Icon_Equip_Lv", gloveItem.level);
    }
}

/*
 * Fills one glove list entry from an inventory GearItem. Init looks up the item's table data, then
 * sets the equipped marker, type icon, level text, icon texture, rarity stars with grade frame,
 * and limit-break badge, in that order. Reset hides the entry and clears its icon. The item and
 * its looked-up data are kept in fields so the private setters, which Init reaches only after its
 * null check, can read them. Every serialized widget is optional, and each step skips a widget
 * left unassigned.
 */
using System;
using UnityEngine;

using MaldivesUnity = global::MaldivesUnity;
using Marlboro;
using Marlboro.Common;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Evdebex.UI;

public class UIGloveListItem : MonoBehaviour
{
    [SerializeField]
    protected GameObject EquipObject;
    [SerializeField]
    protected UISprite tiledStar;
    [SerializeField]
    protected UISprite tiledGrade;
    [SerializeField]
    protected UISprite limitUpgrade;
    [SerializeField]
    protected UISprite limitUpgradeEffect;
    [SerializeField]
    protected UISprite typeIcon;
    [SerializeField]
    protected UILabel levelLabel;
    [SerializeField]
    protected UILabel levelLabelOutline;
    [SerializeField]
    protected UITexture Icon;
    [SerializeField]
    protected GameObject IconBgObject;
    [SerializeField]
    protected UISprite defaultImage;

    private GearItem item;
    private GearItemData itemData = null;
    
    private GameObject target = null;
    
    /// <summary>
    /// Reports the Icon object's own active flag, or false when no Icon is assigned; the setter
    /// does nothing in that case.
    /// </summary>
    public bool showIcon
    {
        get
        {
            if (Icon != null)
                return Icon.gameObject.activeSelf;
            return false;
        }
        set
        {
            if (Icon != null)
                Icon.gameObject.SetActive(value);
        }
    }

    #region (Public)Method
    /// <summary>
    /// 초기화
    /// </summary>
    /// <param name="_target"></param>
    /// <param name="itemInfo"></param>
    public void Init(GameObject _target, GearItem itemInfo)
    {
        target = _target;
        item = itemInfo;

        // The "as" cast gives null when the table entry is not a GearItemData; Init then returns
        // with target and item already stored but no widget changed.
        itemData = itemInfo == null ? null : GameItemTable.Instance.GetItemData(itemInfo.id) as GearItemData;
        
        if (_target == null || item == null || itemData == null)
            return;
        
        if (IconBgObject != null)
            IconBgObject.SetActive(true);

        if (typeIcon != null)
            typeIcon.SetMainOptionTypeSprite(itemData.mainOptionType);
        
        if (EquipObject != null)
        {
            // Compares serial numbers, not item ids, so only this exact inventory copy is marked
            // as equipped, not every glove with the same id.
            if (item.sn == MonoSingleton<GameItemManager>.instance.GetMainGlove().sn)
            {
                EquipObject.SetActive(true);
            }
            else
            {
                EquipObject.SetActive(false);
            }
        }
        
        // The same level text goes to both the label and its outline label.
        SetLevelLabel(itemInfo.level, itemInfo);
        SetIconTexture(item.id);
        SetRarityImage();
        SetLimitImage();
    }
    
    /// <summary>
    /// 리셋, 표시를 끈다.
    /// </summary>
    public void Reset()
    {
        if (EquipObject != null)
            EquipObject.SetActive(false);

        if (IconBgObject != null)
            IconBgObject.SetActive(false);

        // -1 falls into the non-positive branch of SetIconTexture, which clears the texture.
        SetIconTexture(-1);
        
        // Uses whatever item the last Init stored to build level-1 text.
        SetLevelLabel(1, item);
    }
    
    /// <summary>
    /// 장비중인 장갑 표시
    /// </summary>
    public void IsEquipItem()
    {
        if (EquipObject == null)
            return;
        
        // Toggles rather than sets, so two calls restore the original state.
        EquipObject.SetActive(!EquipObject.activeSelf);
    }
    
    /// <summary>
    /// When active is true, the level label shows and the default image hides; when false, the
    /// reverse. The outline label is left as it is.
    /// </summary>
    public void SetLimitDefault(bool active)
    {
        if (defaultImage != null)
            defaultImage.cachedGameObject.SetActive(!active);

        if (levelLabel != null)
            levelLabel.cachedGameObject.SetActive(active);
    }
    #endregion

    #region (Private)Method
    /// <summary>
    /// 아이콘 이미지
    /// </summary>
    /// <param name="itemId"></param>
    private void SetIconTexture(int itemId)
    {
        // Ids of zero or below mean no icon; the texture is cleared instead of loaded.
        if (itemId <= 0)
        {
            if (Icon != null)
                Icon.mainTexture = null;
            return;
        }

        if (Icon != null)
            Icon.mainTexture = itemId.GetResourceIcon();
    }
    
    /// <summary>
    /// 아이템 (상한돌파, 레벨)텍스트 설정
    /// </summary>
    /// <param name="level"></param>
    /// <param name="gearItem"></param>
    private void SetLevelLabel(int level, GearItem gearItem)
    {
        string levelStr = StringTable.Instance.GetGloveLevelName(gearItem, level);

        if (levelLabel != null)
            levelLabel.text = levelStr;
        
        if (levelLabelOutline != null)
            levelLabelOutline.text = levelStr;
    }
    
    /// <summary>
    /// 아이템 등급에 따른 Prefab을 이용해서 별표시
    /// </summary>
    private void SetRarityImage()
    {
        // When the GameItemManager instance is not available, both star and grade sprites keep
        // their previous state.
        if ( MonoSingleton<GameItemManager>.available )
        {
            // The pattern's {0} placeholder is passed to UpdateRarityImage along with the widget
            // and the glove data.
            MonoSingleton<GameItemManager>.instance.UpdateRarityImage(tiledStar, itemData, "TCH_CommonGUI_ico_GlovesStar_{0}");
            MonoSingleton<GameItemManager>.instance.UpdateRarityImage(tiledGrade, itemData, "TCH_ShopGUI_frm_GloveRank_{0}");
        }
    }
    
    /// <summary>
    /// 한정조각 이미지
    /// </summary>
    private void SetLimitImage()
    {
        if (limitUpgrade == null)
            return;
        
        // Clamps the item's limit-break count to CommonLogicFunc.LimitBreakCount; with a cap of 5,
        // a count of 7 shows level 5.
        int limitLevel =  Math.Min(CommonLogicFunc.GetCurrentLimitBreakCount(item), CommonLogicFunc.LimitBreakCount);

        // Only the badge is hidden here; limitUpgradeEffect keeps whatever state it had before.
        if (limitLevel <= 0)
        {
            limitUpgrade.cachedGameObject.SetActive(false);
            return;
        }
        
        // Level 3 gives "Ch_ef_fusionlv3_01"; the effect sprite uses the same level with the "_02"
        // suffix.
        string limitLevelImg = string.Format("Ch_ef_fusionlv{0}_01", limitLevel);
        
        limitUpgrade.cachedGameObject.SetActive(true);
        limitUpgrade.spriteName = limitLevelImg;

        if (limitUpgradeEffect != null)
        {
            limitUpgradeEffect.cachedGameObject.SetActive(true);
            limitUpgradeEffect.spriteName = string.Format("Ch_ef_fusionlv{0}_02", limitLevel);
        }
    }
    #endregion
}

/*
 * Shows one option line in one of two layouts: title, description and rarity, or a lock label with
 * a lock sprite. ActiveObject switches the parts in every mode, so each setter decides which parts
 * are visible. SetRarity changes only the sprite name and never its visibility. GetPositionY gives
 * the title's local height so callers can place other elements.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Xml;
using Marlboro.StringTable;
using Marlboro.GameItem;

public class UIGloveOptionState : MonoBehaviour {
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel descLabel;
    [SerializeField]
    private UILabel lockLabel;
    [SerializeField]
    private UISprite raritySprite;
    [SerializeField]
    private UISprite lockSprite;

    /// <summary>
    /// For a skill option, all five parts are hidden, yet the title and description text are still
    /// written.
    /// </summary>
    public void SetText(string _title, string _desc, bool isSkill)
    {
        ActiveObject(!isSkill, !isSkill, !isSkill, false, false);

        if (titleLabel != null)
            titleLabel.text = _title;
        
        if (descLabel != null)
            descLabel.text = _desc;                
    }

    /// <summary>
    /// Visibility is not changed here; it depends on the last SetText or lock call.
    /// </summary>
    public void SetRarity(int _rarity)
    {
        if (raritySprite != null)
            raritySprite.spriteName = GearOptionTable.GetRarityIconName(_rarity);
    }

    public void SetDisable()
    {
        ActiveObject(false, false, false, false, false);
    }    

    /// <summary>
    /// Both lock setters show only the lock label and sprite, and differ only in the localized
    /// format used for the unlock value.
    /// </summary>
    public void SetLimitLock(int unlockLevel)
    {
        ActiveObject(false, false, false, true, true);

        if(lockLabel != null)
        {
            lockLabel.text = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_GlovesInfo_GlovesStatsValue_Hide_LimitedOverCome", unlockLevel);            
        }
    }

    public void SetLevelLock(int unlockLevel)
    {
        ActiveObject(false, false, false, true, true);

        if (lockLabel != null)
        {
            lockLabel.text = BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_GlovesInfo_GlovesStatsValue_Hide", unlockLevel);
        }
    }

    /// <summary>
    /// Each flag matches one widget in the order of the parameters; missing widgets are skipped.
    /// </summary>
    private void ActiveObject(bool activeTitle, bool activeDesc, bool activeRarity,  bool activeLockLabel, bool activeLockSprite)
    {
        if (titleLabel != null)
            titleLabel.cachedGameObject.SetActive(activeTitle);

        if (descLabel != null)
            descLabel.cachedGameObject.SetActive(activeDesc);

        if (raritySprite != null)                    
            raritySprite.cachedGameObject.SetActive(activeRarity);                    

        if (lockLabel != null)
            lockLabel.cachedGameObject.SetActive(activeLockLabel);

        if (lockSprite != null)
            lockSprite.cachedGameObject.SetActive(activeLockSprite);
    }

    /// <summary>
    /// Returns 0 when there is no title label.
    /// </summary>
    public float GetPositionY()
    {
        if (titleLabel == null)        
            return 0f;
        

        return titleLabel.transform.localPosition.y;
    }
}

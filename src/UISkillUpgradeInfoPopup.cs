/*
 * Shows a popup that explains a skill upgrade's time and price and asks the player to decide.
 * OnCreate reads SKILL_ID, TYPE and ABILITY_DATA from the intent. It resolves the skill from the
 * player for stance through ultimate types, or from the clan manager for clan skills. If either
 * lookup fails it stops early, leaving the OK handler and texts unset. Otherwise it lays out the
 * time and price rows and fills the texts for the popup type. Each OnUpdate then refreshes the
 * rows through either UpdateDataGold or UpdateDataCash, depending on the upgrade time taken from
 * the ability data.
 */
using UnityEngine;
using System.Collections.Generic;
using Marlboro;
using Marlboro.StringTable;
using Evdebex.Skill;
using Marlboro.Xml;

public class UISkillUpgradeInfoPopup : UIPopupActivity
{
    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private UILabel _descCondition;
    [SerializeField]
    private UILabel _descQuestion;
    [SerializeField]
    private UILabel _remainTime;
    [SerializeField]
    private UILabel _price;
    [SerializeField]
    private UISprite _priceSprite;
    [SerializeField]
    private GameObject priceObject;
    [SerializeField]
    private GameObject remainTimeObject;

    private BaseSkillItem skill_Item;
    private SkillItemData skillItemData;
    private SkillAbilityItemData item_Data;
    private int _priceGold;
    private int _workTime;

    public override void OnCreate(Intent it)
    {
        int skillID = (int)it["SKILL_ID"];
        // InitUIData uses TYPE. Only UPGRADE_COMPLETE_NOW and UPGRADE_UPGRADE_STOP fill any text.
        string type = (string)it["TYPE"];
        

        skillItemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skillID);

        if(skillItemData == null )
        {
            return;
        }

        // Relies on SkillType ordering: every type from StanceSkill through UlitimateSkill is
        // looked up on the player. Other non-clan types leave skill_Item null and end creation.
        if (skillItemData.Skill_Type >= Evdebex.Skill.SkillType.StanceSkill && skillItemData.Skill_Type <= Evdebex.Skill.SkillType.UlitimateSkill)
        {
            skill_Item = GameManager.player.GetSkillItem(skillID);
        }
        else if (skillItemData.Skill_Type == Evdebex.Skill.SkillType.ClanSkill)
        {
            skill_Item = MonoSingleton<ClanManager>.instance.GetClanSkillItem(skillID);
        }

        if(skill_Item == null)
        {
            return;
        }

        // Without ability data, _workTime stays 0, so OnUpdate always takes the UpdateDataCash
        // path.
        item_Data = (SkillAbilityItemData)it["ABILITY_DATA"];
        if (item_Data != null)
        {
            _workTime = item_Data.UpgradeSeconds;
            _priceGold = item_Data.UpgradePriceValue;
        }

        if (skill_Item is SkillItem)
        {
            SkillItem item = skill_Item as SkillItem;
            // UpgradeStatus 0 means no running upgrade. In that case the remaining-time row is
            // hidden and the price row moves to the local origin.
            remainTimeObject.SetActive(item.UpgradeStatus != 0);

            if (item.UpgradeStatus == 0)
            {
                priceObject.transform.localPosition = Vector3.zero;
            }
        }
        else if (skill_Item is Marlboro.Clan.ClanSkillItem)
        {
            // Clan skills never show a remaining time.
            remainTimeObject.SetActive(false);
            priceObject.transform.localPosition = Vector3.zero;
        }

        SetOnOK(it);

        InitUIData(type);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // _workTime is set only in OnCreate, so a popup stays on one path for its whole life.
        if(_workTime > 0)
        {
            UpdateDataGold();
        }
        else
        {
            UpdateDataCash();
        }
    }

    private void InitUIData(string popupType)
    {
        if (string.IsNullOrEmpty(popupType))
        {
            return;
        }

        switch(popupType)
        {
            case "UPGRADE_COMPLETE_NOW":

                _title.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillUpgradeCompleteNow_Title");
                _descCondition.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillUpgradeCompleteNow_Desc_CostGuide");
                _descQuestion.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillUpgradeCompleteNow_Desc_DecisionGuide");

                break;

            case "UPGRADE_UPGRADE_STOP":
                _title.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillUpgradeStopGuide_Title");
                _descCondition.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillUpgradeStopGuide_Desc");
                _descQuestion.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillUpgradeStopGuide_Desc_DecisionGuide");
                // The stop popup shows time but no price. The price label and icon are hidden, and
                // the time label is moved to x = -120 while keeping its y and z.
                _remainTime.transform.localPosition = new Vector3(-120, _remainTime.transform.localPosition.y, _remainTime.transform.localPosition.z);
                _price.gameObject.SetActive(false);
                _priceSprite.gameObject.SetActive(false);
                break;
        }
    }

    private void UpdateDataGold()
    {
        if(_workTime <= 0)
        {
            return;
        }

        // For example, a _workTime of 3661 gives a span of 1 hour, 1 minute and 1 second.
        System.TimeSpan tspan = new System.TimeSpan(0, 0, _workTime);

        string timeString = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetDoubleRemainTimeString(tspan);

        // The instant price comes from the gold price and the duration. It is truncated to int and
        // shown with group separators in the current culture.
        int value = (int)Marlboro.Common.CommonLogicFunc.GetSkillImmediatlyPriceWithGoldPrice(_priceGold, _workTime);

        if (_remainTime != null)
        {
            _remainTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_SelectTrainingStats_Button_Training_TimeGuide", timeString);
        }

        if (_price != null)
        {
            _price.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_CashCost_Color"), value.ToString("n0"));
        }
    }

    private void UpdateDataCash()
    {
        if(skill_Item == null)
        {
            return;
        }

        if (skill_Item is SkillItem)
        {
            SkillItem item = skill_Item as SkillItem;
            System.TimeSpan timespan = item.UpgradeEndTime - Constants.UTCNow;

            // Closes only when this popup is the current one, so an expired timer does not close a
            // different popup on top. The time text is still written this frame.
            if (timespan.TotalSeconds <= 0 && MonoSingleton<UIPopupManager>.instance.CurPopup == this)
            {
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
            }

            // A passed end time gives a negative span here.
            string timeString = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetDoubleRemainTimeString(timespan);

            if (_remainTime != null)
            {
                _remainTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_SkillUpgradeStopGuide_RemainTime", timeString);
            }
        }
        else if (skill_Item is Marlboro.Clan.ClanSkillItem)
        {
            // The clan price icon and value are re-read from the ability data every frame. Both
            // are skipped when that data is null.
            if (_priceSprite != null && item_Data != null)
            {
                _priceSprite.spriteName = item_Data.UpgradePriceType.GetPriceIconName();
            }

            if (_price != null && item_Data != null)
            {
                _price.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_CashCost_Color", item_Data.UpgradePriceValue.ToString("n0"));

            }
        }


        
    }

    public override void OnClose()
    {

    }
}

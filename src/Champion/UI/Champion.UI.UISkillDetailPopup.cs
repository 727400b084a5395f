/*
 * Shows one skill's details and lets the player equip it or spend skill points on its up to three
 * abilities. The base class looks the skill up in the table from the "SKILL_ID" intent value, and
 * this popup fetches the player's own copy, which may be null. Each ability row keeps its own
 * pending increase count, and the popup sums these rows to get the price and to enable the upgrade
 * button. A successful server update replaces the player copy and refreshes both the popup and the
 * parent skill tree panel. The static counts carry pending increases across a switch to training
 * mode and are zeroed again once handed over.
 */
using Champion.Skill;
using Marlboro;
using Evdebex.Skill;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI
{
    public class UISkillDetailPopup : UISkillPopupBase
    {
        /// <summary>
        /// Pending increase counts for ability rows 1 to 3, saved just before leaving for training
        /// mode. OnCreate passes them to the rows, then zeroes them.
        /// </summary>
        public static int _abilityIncrease01 = 0;
        public static int _abilityIncrease02 = 0;
        public static int _abilityIncrease03 = 0;

        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UITexture iconSkill;
        [SerializeField]
        private GameObject _masterIcon;
        [SerializeField]
        private GameObject _skillActionEffect;
        [SerializeField]
        private UILabel _skillName;
        [SerializeField]
        private UILabel _skillLevel;
        [SerializeField]
        private UILabel _skillDesc;
        [SerializeField]
        private UISprite _lockSprite;
        [SerializeField]
        private GameObject _equipObj;
        [SerializeField]
        private GameObject _abilityListObj;
        [SerializeField]
        private UILabel _equipBtnText;
        [SerializeField]
        private UILabel _immediatelyGold;
        [SerializeField]
        private UIButton buttonUpgrade;
        /// <summary>
        /// The player's copy of the skill. It is null when player data has no entry for this skill,
        /// and every level check then treats the skill as not at max level.
        /// </summary>
        private BaseSkillItem skillItem;
        private UISkillTreePanel _parentPanel;
        /// <summary>
        /// Set by OnApplicationQuit so that OnDisable skips calling the parent panel during
        /// shutdown.
        /// </summary>
        private bool quiting;

        /// <summary>
        /// Rows are indexed 0 to 2, matching Ability_01 to Ability_03, so the serialized list needs
        /// at least three entries.
        /// </summary>
        [SerializeField]
        private List<UISkillAbilityItem> skillAbilityList = new List<UISkillAbilityItem>();

        /// <summary>
        /// True when the total level has reached the ability cap; for example total 10 and cap 10
        /// give true. False when there is no player copy.
        /// </summary>
        private bool isMaxLevel
        {
            get
            {
                bool result = false;
                if (this.skillItem != null)
                {
                    int skillTotalLevel = this.skillItem.GetSkillTotalLevel();
                    int skillAbilityMaxLv = this.skillItem.GetSkillAbilityMaxLv();
                    result = (skillTotalLevel >= skillAbilityMaxLv);
                }
                return result;
            }
        }

        /// <summary>
        /// Reads the current preset on every access, so it follows equip changes made elsewhere.
        /// False when there is no preset.
        /// </summary>
        private bool equipped
        {
            get
            {
                SkillPreset skillPreset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
                return skillPreset != null && skillPreset.IsEquipped(this.skillId);
            }
        }

        private void UpdateEquip()
        {
            if (this._equipObj != null)
            {
                this._equipObj.SetActive(this.equipped);
            }
            if (this._equipBtnText != null)
            {
                // The button shows the opposite action: "UnEquip" while equipped, "Equip"
                // otherwise.
                string key = (!this.equipped) ? "Scene_Skill_Management_Btn_Equip" : "Scene_Skill_Management_Btn_UnEquip";
                this._equipBtnText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(key);
            }
        }

        private void UpdateTitleText()
        {
            if (this._title != null)
            {
                string key = (!this.isMaxLevel) ? "Popup_SkillInfo_Title" : "Popup_SkillInfo_Title_MaxLv";
                this._title.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(key);
            }
        }

        public override void OnCreate(Intent it)
        {
            base.OnCreate(it);
            // Read but not used further in this method; the cast throws if the key holds no bool.
            bool flag = (bool)it["EFFECT_PLAY"];
            this._parentPanel = (UISkillTreePanel)it["SKILL_TREE_PANEL"];
            // Must run after base.OnCreate, which sets skill and therefore skillId.
            this.skillItem = MonoSingleton<PCDataManager>.instance.GetSkill(this.skillId);
            if (this.iconSkill != null)
            {
                this.iconSkill.Set(this.skill);
            }
            this._skillName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_SkillInfo_SkillName_Color", new object[]
            {
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillTypeName(this.skill.Skill_Type),
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillName(this.skillId)
            });
            this._skillDesc.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(this.skill.SkillDescID);
            this.UpdateEquip();
            this.UpdateTitleText();
            this.UpdateLevelText();
            this.UpdateMasterIcon();
            // Runs before the statics are zeroed below, so saved pending counts reach the rows
            // before they are reset.
            this.SetSkillAbilityData();
            this.RefreshImmediateValueText();
            // Shown by default, then hidden again below for a skill the player has no copy of; the
            // icon is greyed out and the lock sprite is shown in that case.
            this._abilityListObj.SetActive(true);
            if (this.skillItem == null)
            {
                this._abilityListObj.SetActive(false);
                if (this.iconSkill != null)
                {
                    this.iconSkill.color = Color.gray;
                }
                this._lockSprite.gameObject.SetActive(true);
            }
            UISkillDetailPopup._abilityIncrease01 = 0;
            UISkillDetailPopup._abilityIncrease02 = 0;
            UISkillDetailPopup._abilityIncrease03 = 0;
        }

        /// <summary>
        /// Each row is shown and initialised only if the table skill has entries for that ability
        /// slot; otherwise it is hidden. Each row gets the skill id, its 1-based slot number, this
        /// popup's GameObject and the saved pending count.
        /// </summary>
        private void SetSkillAbilityData()
        {
            List<SkillAbilityItemData> list = this.skill.Ability_01;
            if (list != null && list.Count > 0)
            {
                this.skillAbilityList[0].gameObject.SetActive(true);
                this.skillAbilityList[0].Initialization(this.skill.Skill_ID, 1, base.gameObject, UISkillDetailPopup._abilityIncrease01);
            }
            else
            {
                this.skillAbilityList[0].gameObject.SetActive(false);
            }
            list = this.skill.Ability_02;
            if (list != null && list.Count > 0)
            {
                this.skillAbilityList[1].gameObject.SetActive(true);
                this.skillAbilityList[1].Initialization(this.skill.Skill_ID, 2, base.gameObject, UISkillDetailPopup._abilityIncrease02);
            }
            else
            {
                this.skillAbilityList[1].gameObject.SetActive(false);
            }
            list = this.skill.Ability_03;
            if (list != null && list.Count > 0)
            {
                this.skillAbilityList[2].gameObject.SetActive(true);
                this.skillAbilityList[2].Initialization(this.skill.Skill_ID, 3, base.gameObject, UISkillDetailPopup._abilityIncrease03);
            }
            else
            {
                this.skillAbilityList[2].gameObject.SetActive(false);
            }
        }

        public void OnClickEquip()
        {
            if (this.skillItem == null)
            {
                return;
            }
            this._parentPanel.OnSkillEquip(this.skillItem);
        }

        /// <summary>
        /// Spends the pending increases. With nothing pending it does nothing. If the player lacks
        /// points, it offers training instead. Otherwise it sends all three rows' ability ids and
        /// counts in one server request.
        /// </summary>
        public void OnImmediatelyClick()
        {
            SkillItemData skillItemData = MonoSingleton<SkillManager>.instance.GetSkillItemData(this.skillId);
            if (this.skill == null)
            {
                return;
            }
            if (this.GetTotalIncreaseCount() <= 0)
            {
                return;
            }
            // Not enough points. For example, 30 points against a price of 45 brings up the
            // go-training prompt and sends no request.
            if (MonoSingleton<PCDataManager>.instance.SkillPoint < this.GetTotalSkillPointPrice())
            {
                UIPopupActivity.OnClickAction onOK = delegate ()
                {
                    // Saved into the statics before the mode change so that the next OnCreate
                    // hands these counts back to the rows.
                    UISkillDetailPopup._abilityIncrease01 = this.skillAbilityList[0].abilityIncreaseCount;
                    UISkillDetailPopup._abilityIncrease02 = this.skillAbilityList[1].abilityIncreaseCount;
                    UISkillDetailPopup._abilityIncrease03 = this.skillAbilityList[2].abilityIncreaseCount;
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SkillCoachMode);
                };
                UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Skill_Management_GoTraining_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Skill_Management_GoTraining_Desc"), true, onOK, null, null, null);
                return;
            }
            // For Keeping, Uniqueness and Destruction skills no request is sent and the click has
            // no effect.
            if (skillItemData.Skill_Type != SkillType.Keeping && skillItemData.Skill_Type != SkillType.Uniqueness && skillItemData.Skill_Type != SkillType.Destruction)
            {
                SkillService.AbilityUpdate(this.skillId, this.skillAbilityList[0].get_ability_id, this.skillAbilityList[0].abilityIncreaseCount, this.skillAbilityList[1].get_ability_id, this.skillAbilityList[1].abilityIncreaseCount, this.skillAbilityList[2].get_ability_id, this.skillAbilityList[2].abilityIncreaseCount, delegate(MaldivesResult result, SkillItem skill)
                {
                    if (result.isSuccess)
                    {
                        // The server's returned item replaces the local copy, so the level and
                        // max-level checks below use the new totals.
                        this.skillItem = skill;
                        this.SetSkillAbilityData();
                        this.OnLevelChanged();
                        this.RefreshImmediateValueText();
                        if (this._parentPanel != null)
                        {
                            this._parentPanel.RefreshSkillList();
                            this._parentPanel.RefreshNewSkill();
                            this._parentPanel.RefreshTabNewSkill();
                            this._parentPanel.RefreshTabPoint();
                            this._parentPanel.RefreshSkillSlot();
                        }
                        // Plays the level-up effect under the selected skill's slot in the panel
                        // and destroys it after 2 seconds.
                        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._parentPanel.skillLevelUpEffect);
                        gameObject.transform.SetParent(this._parentPanel.GetSelectGameObject(this.skillId).transform);
                        gameObject.transform.localPosition = Vector3.zero;
                        gameObject.transform.localScale = Vector3.one;
                        UnityEngine.Object.DestroyObject(gameObject, 2f);
                        return;
                    }
                    // On failure the local state is left unchanged and the shared server-error
                    // popup is shown.
                    UIPopupShortcut.CreateServerRequestFailed(result, null);
                });
            }
        }

        private void UpdateMasterIcon()
        {
            if (this._masterIcon != null)
            {
                this._masterIcon.SetActive(this.isMaxLevel);
            }
        }

        private void UpdateLevelText()
        {
            if (this._skillLevel != null)
            {
                string text = string.Empty;
                if (this.skillItem != null)
                {
                    if (this.isMaxLevel)
                    {
                        // At max level the fixed max text replaces the number.
                        text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillInfo_SkillLevel_LvMax");
                    }
                    else
                    {
                        int displaySkillLevel = this.skillItem.GetDisplaySkillLevel();
                        text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_SkillInfo_SkillLevel", new object[]
                        {
                            displaySkillLevel
                        });
                    }
                }
                else
                {
                    // When there is no player copy, the "no level" text is shown instead of a
                    // number.
                    text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillInfo_LevelNone");
                }
                this._skillLevel.text = text;
            }
        }

        public void OnLevelChanged()
        {
            this.UpdateTitleText();
            this.UpdateMasterIcon();
            this.UpdateLevelText();
        }

        public void OnEquipChanged()
        {
            this.UpdateEquip();
        }

        /// <summary>
        /// Clears every row's pending count and the saved statics, then deactivates the popup,
        /// which triggers OnDisable and notifies the parent panel.
        /// </summary>
        public void OnExit()
        {
            for (int i = 0; i < this.skillAbilityList.Count; i++)
            {
                this.skillAbilityList[i].abilityIncreaseCount = 0;
            }
            base.gameObject.SetActive(false);
            UISkillDetailPopup._abilityIncrease01 = 0;
            UISkillDetailPopup._abilityIncrease02 = 0;
            UISkillDetailPopup._abilityIncrease03 = 0;
        }

        public void RefreshImmediateValueText()
        {
            // At max level the price shows "-" and upgrading is disabled whatever is pending.
            if (this.isMaxLevel)
            {
                this.buttonUpgrade.isEnabled = false;
                this._immediatelyGold.text = "-";
            }
            else
            {
                int totalSkillPointPrice = this.GetTotalSkillPointPrice();
                this._immediatelyGold.text = totalSkillPointPrice.ToString();
                // The button is enabled only when the summed price is positive, so with no pending
                // increases it stays disabled.
                this.buttonUpgrade.isEnabled = ((totalSkillPointPrice > 0) ? true : false);
            }
        }

        /// <summary>
        /// Sum of the pending increase counts across all rows. Zero means the upgrade click returns
        /// early.
        /// </summary>
        public int GetTotalIncreaseCount()
        {
            int num = 0;
            for (int i = 0; i < this.skillAbilityList.Count; i++)
            {
                num += this.skillAbilityList[i].abilityIncreaseCount;
            }
            return num;
        }

        /// <summary>
        /// Each row prices its own pending increases. For example, rows costing 10, 0 and 25 give
        /// 35.
        /// </summary>
        public int GetTotalSkillPointPrice()
        {
            int num = 0;
            for (int i = 0; i < this.skillAbilityList.Count; i++)
            {
                num += this.skillAbilityList[i].GetTotalSkillPointPrice();
            }
            return num;
        }

        /// <summary>
        /// Runs whenever the popup is deactivated, including through OnExit. It clears the panel's
        /// slot selection and reports that the popup has closed.
        /// </summary>
        public void OnDisable()
        {
            if (this.quiting)
            {
                return;
            }
            if (this._parentPanel != null)
            {
                this._parentPanel.isSelectSkillSlot = false;
                this._parentPanel.OnDetailPopupExit();
            }
        }

        private void OnApplicationQuit()
        {
            this.quiting = true;
        }
    }
    /// <summary>
    /// Shared base for skill popups. OnCreate resolves the table entry and sets the preview button;
    /// derived popups call base.OnCreate first.
    /// </summary>
    public class UISkillPopupBase : MonoBehaviour
    {
        [SerializeField]
        private UIButton buttonPreview;

        protected SkillItemData skill
        {
            get;
            private set;
        }

        protected int skillId
        {
            get
            {
                // 0 when the table has no entry for the intent's id.
                return (this.skill != null) ? this.skill.Skill_ID : 0;
            }
        }

        public virtual void OnCreate(Intent it)
        {
            int value = it.GetValue<int>("SKILL_ID");
            // The skill is null if the id is not in the table, which disables preview.
            this.skill = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(value);
            this.UpdatePreviewButtonState();
        }

        protected void UpdatePreviewButtonState()
        {
            if (this.buttonPreview == null)
            {
                return;
            }
            bool isEnabled = false;
            if (this.skill != null)
            {
                // Preview is possible only when an attack attribute exists for the skill's
                // parameter.
                AttackAttribute attackAttribute = AttackAttributeTable.FindAttackAttribute(this.skill.Skill_Param);
                isEnabled = (attackAttribute != null);
            }
            this.buttonPreview.isEnabled = isEnabled;
        }

        public void OnClickPreview()
        {
            Intent intent = new Intent();
            intent.AddIntentData<SkillItemData>("SKILL", this.skill);
            MonoSingleton<GameManager>.instance.Goto("SkillPreview", intent);
            // Logs the preview with the player's level, member index, leader score, free and used
            // skill points, and the skill id, as strings.
            LogManager.instance.UserAction(LogBase.ActionName.SKILL_PREVIEW, new string[]
            {
                MonoSingleton<PCDataManager>.instance.level.ToString(),
                MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString(),
                MonoSingleton<PCDataManager>.instance.LeaderScore.ToString(),
                MonoSingleton<PCDataManager>.instance.SkillPoint.ToString(),
                MonoSingleton<SkillManager>.instance.GetUseSkillPoint().ToString(),
                this.skillId.ToString()
            });
        }
    }
}

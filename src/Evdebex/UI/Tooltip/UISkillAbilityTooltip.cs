/*
 * Shows a skill's level and ability tooltip through one static instance. On first use,
 * OnTooltipStart loads the prefab from Resources, attaches it under the target and caches its
 * UIPanel and the target's parent panel. Every call then re-parents it, sets its depth 10 above
 * that parent panel, and fills the name and up to three ability rows. OnTooltipEnd hides it.
 * Hiding fires OnDisable, which destroys the object, and OnDestroy clears the statics, so the next
 * start builds a new one.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Skill;


namespace Evdebex.UI.Tooltip {
    using StringTable = Marlboro.StringTable.StringTable;

    public class UISkillAbilityTooltip : MonoBehaviour {
        [SerializeField]
        private UILabel skillName;

        [SerializeField]
        private UIWidget _tooltip;

        [SerializeField]
        private List<UISkillOption> options;

        [SerializeField]
        private string colorCode = "FFFFFF";

        private static UISkillAbilityTooltip _instance;

        private static UIPanel _panelCache;

        private static UIPanel _parentPanel;

        public static void OnTooltipStart(GameObject Target, BaseSkillItem item, SkillItemData itemData, UIWidget.Pivot pivot) {
            // Any null argument leaves the tooltip as it was, whether shown or hidden.
            if(Target == null || item == null || itemData == null) {
                return;
            }

            // instance가 null이면 초기화
            if(_instance == null) {
                GameObject Obj = Resources.Load("Prefabs/UI/UIItems/UISkillAbilityToolTip") as GameObject;
                // The parent panel is looked up only when the instance is created. Later calls
                // take their depth from this cached panel.
                _parentPanel = NGUITools.FindInParents<UIPanel>(Target);

                // target transform에 attach
                _instance = Target.transform.AttatchObject<UISkillAbilityTooltip>(Obj);
                _panelCache = _instance.GetComponent<UIPanel>();
            }

            if(_instance == null) {
                return;
            }

            if(_parentPanel != null) {
                // reposition
                _instance.transform.parent = Target.transform;
                // Example: a parent panel at depth 20 puts the tooltip at 30, which keeps it drawn
                // above that panel.
                _panelCache.depth = _parentPanel.depth + 10;
            }

            _instance.SetUIData(item, itemData, pivot);
            _instance.SetUIOption(item, itemData);
        }

        private void SetUIData(BaseSkillItem item, SkillItemData itemData, UIWidget.Pivot pivot) {
            string skillName = StringTable.Instance.GetSkillName(item.Skill_ID);

            // The level must equal MaxLevel exactly. Example: total level 10 with MaxLevel 10
            // shows the max-level string with no number, while 9 shows the display level.
            if(item.GetSkillTotalLevel() == itemData.MaxLevel) {
                _instance.skillName.text = StringTable.Instance.Format("Scene_MatchReady_ToolTip_Skill_MaxLv", skillName);
            } else {
                _instance.skillName.text = StringTable.Instance.Format("Scene_MatchReady_ToolTip_Skill_Lv", item.GetDisplaySkillLevel(), skillName);
            }

            // The position is recomputed each time, after the text is set.
            _instance._tooltip.transform.position = _instance._tooltip.GetTooltipPosition();
        }

        public void SetUIOption(BaseSkillItem item, SkillItemData itemData) {
            if(item == null || itemData == null) {
                return;
            }

            if(_instance.options == null || _instance.options.Count == 0) {
                return;
            }

            // Ability slots 1 to 3 fill option rows 0 to 2, each using its own ability level.
            SetOption(0, item, itemData, itemData.Ability_01, item.AbilityLevel_1);
            SetOption(1, item, itemData, itemData.Ability_02, item.AbilityLevel_2);
            SetOption(2, item, itemData, itemData.Ability_03, item.AbilityLevel_3);
        }

        private void SetOption(int optionIdx, BaseSkillItem skill, SkillItemData data, List<SkillAbilityItemData> list, int level) {
            if(options == null || optionIdx >= options.Count) {
                return;
            }

            UISkillOption option = options[optionIdx];

            SkillAbilityItemData curLevelAbility = null;
            // The level is used directly as a list index, so level 0 is the first entry. Example:
            // with 5 entries, level 5 hides the row.
            if(list != null && list.Count > 0 && level < list.Count) {
                curLevelAbility = list[level];
            }

            bool isActive = (data != null && curLevelAbility != null) ? true : false;
            option.SetActive(isActive);

            if(isActive == false) {
                return;
            }

            option.SetColorCode(colorCode);
            option.SetOption(data, list[level]);
        }

        public static void OnTooltipEnd() {
            // Hiding triggers OnDisable, so the tooltip is destroyed here rather than kept for
            // reuse.
            if(_instance != null) {
                _instance.gameObject.SetActive(false);
                _instance = null;
            }
        }

        public void OnDestroy() {
            if(_instance != null && _instance != this) {
                return;
            }
            _instance = null;
            // After this, the next OnTooltipStart loads and attaches a fresh prefab.
            _panelCache = null;
        }

        private void OnDisable() {
            Destroy(gameObject);
        }
    }
}

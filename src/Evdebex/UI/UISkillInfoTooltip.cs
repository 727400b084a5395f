/*
 * Fills a skill info box with the icon, the formatted skill name, and a practice guide line. That
 * line is shown only for skills whose type is neither Basic nor Shot.
 */
using UnityEngine;
using Marlboro.Xml;
using Champion.UI;
using Evdebex.Skill;
using MaldivesUnity;

namespace Evdebex.UI {
    using StringTable = Marlboro.StringTable.StringTable;

    public class UISkillInfoTooltip : MonoBehaviour {
        [SerializeField]
        protected UITexture iconSkill;

        [SerializeField]
        protected UILabel skillNameLabel;

        [SerializeField]
        protected UILabel skillExercisesLabel;

        [SerializeField]
        protected UILabel skillLevelInfoLabel;

        [SerializeField]
        protected UILabel[] skillAbilityLabels = new UILabel[5];

        /// <summary>
        /// skillItem is not read. A null skillItemData returns before anything is set, so the box
        /// keeps its old content.
        /// </summary>
        public void SetSkillData( SkillItem skillItem, SkillItemData skillItemData ) {
			if(skillItemData == null) {
				return;
			}
			
            if(iconSkill != null)
                iconSkill.Set(skillItemData);
			
			skillNameLabel.text = StringTable.Instance.Format("Popup_NomalSkillGuide_SkillName", StringTable.Instance.GetItem(skillItemData.Name));			
           
			// Example: a Basic or Shot skill hides the guide label, and any other type shows it
			// with the perfect-execute text.
			if(skillItemData.Skill_Type != SkillType.Basic && skillItemData.Skill_Type != SkillType.Shot) {
                skillExercisesLabel.gameObject.SetActive(true);
                skillExercisesLabel.text = StringTable.Instance.GetItem("Scene_SkillPractice_ToolTipBox_PerfectExecuteGuide");
            }
            else {        		
           		skillExercisesLabel.gameObject.SetActive(false);
           	}            
        }
    }
}

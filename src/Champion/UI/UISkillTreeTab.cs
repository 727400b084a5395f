/*
 * Drives one category tab of the skill tree: it shows the on or off visuals and the contents only
 * while its own category is the selected one, shows that category's spent point total and allows
 * the reset button only while that total is positive. Awake starts every tab unselected with zero
 * points until the panel pushes real values.
 */
using Evdebex.Skill;
using UnityEngine;
using Marlboro;

namespace Champion.UI
{
	public class UISkillTreeTab : MonoBehaviour
	{
		[SerializeField]
		private SkillCategoryType		category;
		[SerializeField]
		public GameObject 				tabOn;
		[SerializeField]
		public GameObject 				tabOff;
		[SerializeField]
		public GameObject				contents;
		[SerializeField]
		private UINotificationIcon 		newIcon;
		[SerializeField]
		private UILabelHelper			labelTotalPoint;
		[SerializeField]
		private UIButton 				buttonResetPoint;

		public SkillCategoryType Category {get { return this.category; }}

		void Awake()
		{
			this.SetSelected (SkillCategoryType.NONE);
			this.SetPoint (0);
		}

		public void SetSelected(SkillCategoryType category)
		{
			bool isSelected = Category == category;
			if (tabOn != null) {
				tabOn.SetActive (isSelected);
			}
			if (tabOff != null) {
				tabOff.SetActive (!isSelected);
			}
			if (contents != null) {
				contents.gameObject.SetActive (isSelected);
			}
		}	
		
		public void SetPoint(int point)
		{
			if( labelTotalPoint != null ) 
			{
				// A label with no string id shows the bare number, for example "12"; otherwise the
				// label's own refresh receives the number.
				if(string.IsNullOrEmpty(labelTotalPoint.StringId) == true)
				{
					labelTotalPoint.Text = string.Format("{0:D}", point);
				}
				else
				{
					labelTotalPoint.DoRefresh(point);
				}
			}

			// The reset button is enabled only for a positive total: 0 disables it and 5 enables
			// it.
			bool buttonEnabled = (point > 0);
			if (buttonResetPoint != null) {
				buttonResetPoint.isEnabled = buttonEnabled;
			}
		}

		public void RefreshNewIcon()
		{
			if(newIcon != null)
			{
				newIcon.Refresh();
			}
		}
	}
}

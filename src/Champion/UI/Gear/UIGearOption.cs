/*
 * Fills one equipment stat row from a GearOption and a level, showing the stat's name,
 * description, icon, rarity sprite and its value at that level. Set is the entry point: it stores
 * the option in a field, shows or hides the row, and then calls the Update helpers, which read
 * that stored field, so it must be assigned before they run.
 */
namespace Champion.UI.Gear
{
	using UnityEngine;

	using Evdebex;
	using Marlboro.GameItem;
	using Marlboro.StringTable;
	using Marlboro.Xml;

	public class UIGearOption : MonoBehaviour
	{
		[SerializeField]
		private UILabelHelper labelName;

		[SerializeField]
		private UILabelHelper labelDesc;

		[SerializeField]
		private UILabelHelper labelValue;

		[SerializeField]
		private UITexture iconOption;

		[SerializeField]
		protected UISprite spriteRarity;

		[SerializeField]
		private UIToggle toggleExist;

		private GearOption option;
		
		private int optionValue;
		
		public virtual void Set(GearOption option, int optionLevel)
		{
			this.option = option;
			
			// exist setting
			{
				// A null option marks the row as absent: the toggle is cleared if one is assigned,
				// and otherwise the whole object is hidden.
				bool exist = (option != null);
				
				if (toggleExist != null)
				{
					toggleExist.value = exist;
				}
				else
				{
					gameObject.SetActive(exist);
				}

				// Returning here keeps the helpers below from running on a null option, since most
				// of them read option without checking it.
				if (exist == false)
					return;

				this.UpdateOptionName();
				this.UpdateOptionDesc();
				this.UpdateOptionIcon();
				this.UpdateOptionRarity();
			}

			int value = option.GetOptionValue(optionLevel);
			this.SetOptionValue(value);
		}

		protected void UpdateOptionName()
		{
			if (labelName != null)
			{
				string optionName = global::GearOptionTable.GetOptionName(option.Type, option.Param);
				labelName.DoRefresh(optionName);
			}
		}

		protected void UpdateOptionDesc()
		{
			if (labelDesc != null)
			{
				string optionDesc = string.Empty;
				// An empty description is shown when the option is null or its string ID has no
				// entry in the string table.
				if ((option != null) && StringTable.Instance.IsExist(option.StringID))
				{
					optionDesc = StringTable.Instance.GetItem(option.StringID);
				}
				labelDesc.DoRefresh(optionDesc);
			}
		}

		protected void UpdateOptionIcon()
		{
			if (iconOption != null)
			{
				string iconName = global::GearOptionTable.GetIconName(option);
				// The icon object is hidden whenever the table returns a null or empty icon name,
				// and a texture is set only for a real name.
				bool valid = string.IsNullOrEmpty(iconName) == false;
				iconOption.gameObject.SetActive(valid);
				if (valid)
				{
					iconOption.SetTexture(iconName);
				}
			}
		}

		protected void UpdateOptionRarity()
		{
			if (spriteRarity != null)
			{
				spriteRarity.spriteName = global::GearOptionTable.GetRarityIconName(option.Rarity);
			}
		}

		/// <summary>
		/// Keeps the raw value in optionValue and builds the display text through the table, using
		/// the option's type and parameter.
		/// </summary>
		protected virtual void SetOptionValue(int value)
		{
			this.optionValue = value;
			
			if (labelValue != null)
			{
				string optionValue = global::GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
				labelValue.DoRefresh(optionValue);
			}
		}
	}
}

/*
 * Row that shows one stat's name, its value range as two formatted values, and a detail text
 * behind a toggle. Set with only an option takes the range from level 1 up to the maximum level,
 * while the popup passes its own merged range instead.
 */
namespace Champion.UI.Gear
{
	using System;
	using UnityEngine;

	using Marlboro.GameItem;

	public class UIGearOptionDesc : MonoBehaviour
	{
		[SerializeField]
		private UILabelHelper labelName;

		[SerializeField]
		private UILabelHelper labelValue;

		[SerializeField]
		private UILabelHelper labelDetail;

		[SerializeField]
		private UIToggle toggleDetail;

		public Action onDetailChange;

		public void Set(GearOption option)
		{
			int value_min = option.GetOptionValue(1);
			int value_max = option.GetOptionValueMaxLevel();

			Set(option, value_min, value_max);
		}

		public void Set(GearOption option, int valueMin, int valueMax)
		{
			if (labelName != null)
			{
				string name = global::GearOptionTable.GetOptionName(option.Type, option.Param);
				labelName.DoRefresh(name);
			}

			if (labelValue != null)
			{
				string value_min = global::GearOptionTable.GetOptionValueString(option.Type, option.Param, valueMin);
				string value_max = global::GearOptionTable.GetOptionValueString(option.Type, option.Param, valueMax);

				labelValue.DoRefresh(value_min, value_max);
			}

			if (labelDetail != null)
			{
				string desc = global::GearOptionTable.GetOptionDetailDesc(option.Type, option.Param);
				labelDetail.DoRefresh(desc);
			}
		}

		/// <summary>
		/// Calls the owner's callback, when one is assigned, so the owner can lay its list out
		/// again after the detail state changes.
		/// </summary>
		public void OnToggleDetail()
		{
			if (onDetailChange != null)
			{
				onDetailChange();
			}
		}

		public void OnToggleClick()
		{
			if (toggleDetail == null)
			{
				return;
			}
			// Flips the toggle to the opposite of its current value.
			toggleDetail.Set(!toggleDetail.value);
		}
	}
}

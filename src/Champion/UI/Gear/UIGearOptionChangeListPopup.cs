/*
 * Popup that lists every stat a gear item can roll in its RANDOM group, each with the lowest and
 * highest value it can take. OnCreate reads the gear that CreateContext stored, merges the table
 * rows into a list sorted by type and parameter, and then tells the list helper how many rows to
 * build. InitOptionDesc fills each row from that sorted list, and Reposition lays the list out
 * again when a row's detail is toggled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Evdebex;
using Marlboro.GameItem;

using Champion.UI.Gear;

namespace Champion.UI.Gear
{
	public class UIGearOptionChangeListPopup : UIPopupActivity
	{
		[SerializeField]
		private UITable table;

		[SerializeField]
		private UIScrollView scrollView;

		[SerializeField]
		private ListItemHelper listHelper;

		private class GearOptionComparer : IComparer<GearOption>
		{
			/// <summary>
			/// Orders by Type, then by Param; two options with the same Type and Param compare
			/// equal, so the SortedList treats them as one key.
			/// </summary>
			int IComparer<GearOption>.Compare(GearOption a, GearOption b)
			{
				if (a.Type == b.Type)
				{
					return string.Compare(a.Param, b.Param);
				}
				return a.Type.CompareTo(b.Type);
			}
		}

		private class OptionDescData
		{
			public GearOption option;
			public int valueMax;
			public int valueMin;
			
			public void Set(GearOption option)
			{
				this.option = option;
				valueMin = option.GetOptionValue(1);
				valueMax = option.GetOptionValueMaxLevel();
			}

			/// <summary>
			/// Widens the stored range: for two rows whose level-1 values are 5 and 3 and whose
			/// max-level values are 20 and 25, the range becomes 3 to 25.
			/// </summary>
			public void UpdateValueRange(GearOption newOption)
			{
				valueMin = Mathf.Min(valueMin, newOption.GetOptionValue(1));
				valueMax = Mathf.Max(valueMax, newOption.GetOptionValueMaxLevel());
			}
		}

		private SortedList<GearOption, OptionDescData> options = new SortedList<GearOption, OptionDescData>(new GearOptionComparer());

		public static Intent CreateContext(GearItem gear)
		{
			if (gear == null)
			{
				return null;
			}

			Intent it = new Intent();
			it.AddIntentData("TARGET_GEAR", gear);
			return it;
		}

		public override void OnCreate(Intent it)
		{
			GearItem gear = it.GetValue<GearItem>("TARGET_GEAR");

			// Cleared first so that reopening the popup does not keep rows from a previous item.
			options.Clear();

			if (gear != null)
			{
				GearItemData gearData = gear.GetItemData<GearItemData>();
				GearOption[] changeOptions = GearOptionTable.FindOptions(gearData, GearOptionGroupType.RANDOM);
				if (changeOptions != null)
				{
					foreach (GearOption opt in changeOptions)
					{
						OptionDescData data = null;
						// Rows with the same key are merged by widening the range instead of being
						// added twice, since SortedList.Add throws on a duplicate key.
						if (options.TryGetValue(opt, out data) == false)
						{
							data = new OptionDescData();
							data.Set(opt);
							options.Add(opt, data);
						}
						else
						{
							data.UpdateValueRange(opt);
						}
					}
				}
			}

			if (listHelper != null)
			{
				listHelper.onInit = InitOptionDesc;
				listHelper.SetCount(options.Count);
			}
			if (scrollView != null)
			{
				scrollView.ResetPosition();
			}
		}

		private void InitOptionDesc(GameObject go, int index)
		{
			UIGearOptionDesc desc = go.GetComponent<UIGearOptionDesc>();
			if (desc == null)
			{
				return;
			}

			// The index follows the comparer order, because a SortedList keeps Values ordered by
			// key.
			OptionDescData data = options.Values[index];
			if (data == null)
			{
				return;
			}

			desc.Set(data.option, data.valueMin, data.valueMax);
			desc.onDetailChange = Reposition;
		}

		private void Reposition()
		{
			if (Panel != null)
			{
				Panel.Refresh();
			}

			if (table != null)
			{
				table.repositionNow = true;
			}
		}

		public override void OnClose()
		{ }
	}
}

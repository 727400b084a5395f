/*
 * Lists every upgrade material marked Show, sorted by Order, with the player's owned count for
 * each; the helper calls InitMaterialItem once per row after SetCount.
 */
using System.Collections.Generic;
using System.Linq;
using Champion.UI.Gear;
using MaldivesUnity;
using Marlboro.Common;
using Marlboro.GameItem;
using Marlboro.Xml;
using UnityEngine;

namespace Champion.UI
{
	public class UIGearGradeUpMaterialPopup : UIPopupActivity
	{
		private static int SortByOrder(GearMaterialData a, GearMaterialData b)
		{
			return a.Order.CompareTo(b.Order);
		}

		[SerializeField]
		private int RowLimit = 2;

		[SerializeField]
		private ListItemHelper listMaterialItem;

		[SerializeField]
		private UIGrid grid;

		private List<GearMaterialData> materials;

		public override void OnCreate(Intent it)
		{
			materials = GearMaterialTable.Items.Values.Where((GearMaterialData p) => p.Show).ToList();
			if (materials != null && materials.Count != 0)
			{
				materials.Sort(SortByOrder);
				if (grid != null)
				{
					// Sets how many cells go on a line so the materials fill about RowLimit lines:
					// with RowLimit 2 and 6 materials, 0.5 × 6 = 3 per line; a RowLimit of zero or
					// less gives 0.
					grid.maxPerLine = ((RowLimit > 0) ? Mathf.RoundToInt(1f / (float)RowLimit * (float)materials.Count) : 0);
				}
				if (listMaterialItem != null)
				{
					listMaterialItem.onInit = InitMaterialItem;
					listMaterialItem.SetCount(materials.Count);
				}
			}
		}

		private GearMaterialData GetMaterialData(int index)
		{
			if (materials != null && index < materials.Count)
			{
				return materials[index];
			}
			return null;
		}

		private void InitMaterialItem(GameObject go, int index)
		{
			UIGearMaterialInventory component = go.GetComponent<UIGearMaterialInventory>();
			if (!(component == null))
			{
				GearMaterialData materialData = GetMaterialData(index);
				// A row without data shows a count of 0.
				int count = 0;
				if (materialData != null)
				{
					count = MaldivesInventory.GetItemCount(materialData.itemID);
				}
				component.Set(materialData, count);
			}
		}

		public override void OnClose()
		{
		}
	}
}

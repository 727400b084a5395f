using System.Collections.Generic;
using Marlboro.GameItem;
using Marlboro.Replay;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// A boxer's equipment on a match preview: the armors and the sub-gloves, one gear icon each
	/// (the slots beyond what the boxer has stay empty).
	/// </summary>
	public class OpponentPreviewEquip : MonoBehaviour
	{
		[SerializeField]
		private UIGearListItem[] armors = new UIGearListItem[0];

		[SerializeField]
		private UIGearListItem[] subGloves = new UIGearListItem[0];

		public void Init(stOpponentData data)
		{
			ShowAll(armors, data != null ? data.armor : null);
			ShowAll(subGloves, data != null ? data.subGloves : null);
		}

		private void ShowAll(UIGearListItem[] slots, List<GearItem> gears)
		{
			for (int i = 0; i < slots.Length; ++i)
			{
				Show(slots[i], gears != null && i < gears.Count ? gears[i] : null);
			}
		}

		private void Show(UIGearListItem slot, GearItem gear)
		{
			if (slot == null)
			{
				return;
			}
			if (gear == null)
			{
				slot.initForDummySlot();
				return;
			}
			slot.init(gear, gameObject, false);
		}
	}
}

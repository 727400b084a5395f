using System.Collections.Generic;
using Marlboro.GameItem;
using Marlboro.Replay;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// A boxer's equipment on a match preview: the armor and the sub-gloves, one gear icon each
	/// (the slots beyond what the boxer has stay empty).
	/// </summary>
	public class OpponentPreviewEquip : MonoBehaviour
	{
		[SerializeField]
		private UIGearListItem armor;

		[SerializeField]
		private UIGearListItem[] subGloves = new UIGearListItem[0];

		public void Init(stOpponentData data)
		{
			Show(armor, data != null ? data.armor : null);
			List<GearItem> gloves = data != null ? data.subGloves : null;
			for (int i = 0; i < subGloves.Length; ++i)
			{
				Show(subGloves[i], gloves != null && i < gloves.Count ? gloves[i] : null);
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

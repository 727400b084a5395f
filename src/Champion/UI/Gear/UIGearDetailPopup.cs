using Marlboro.GameItem;
using UnityEngine;

namespace Champion.UI.Gear
{
	/// <summary>
	/// The short gear detail popup (UIPopupShortcut.ShowGearDetailPopup): the gear of ITEM (the
	/// player's) or ITEM_ID (a table gear), its card and its options; FLOW_TYPE is the screen it was
	/// opened from. OK and cancel close it.
	/// </summary>
	public class UIGearDetailPopup : UIPopupActivity
	{
		public enum FlowType
		{
			Invalid,
		}

		[SerializeField]
		private UIGearItem gearItem;

		[SerializeField]
		private UIGearOptionContainer options;

		public FlowType flow { get; private set; }

		public override void OnCreate(Intent it)
		{
			flow = FlowType.Invalid;
			if (it == null)
			{
				return;
			}
			if (it.Contains("FLOW_TYPE"))
			{
				flow = it.GetValue<FlowType>("FLOW_TYPE");
			}

			GearItem item = it.GetValue<GearItem>("ITEM");
			if (item != null)
			{
				if (gearItem != null)
				{
					gearItem.Set(item);
				}
				if (options != null)
				{
					options.Set(item);
				}
				return;
			}

			if (it.Contains("ITEM_ID"))
			{
				GearItemData data = GameItemTable.Instance.GetItemData(it.GetValue<int>("ITEM_ID")) as GearItemData;
				if (gearItem != null)
				{
					gearItem.Set(data);
				}
				if (options != null && data != null)
				{
					options.Set(data);
				}
			}
		}

		public override void OnClose()
		{
			// Nothing to give back: the popup manager destroys the popup on closing.
			flow = FlowType.Invalid;
		}
	}
}

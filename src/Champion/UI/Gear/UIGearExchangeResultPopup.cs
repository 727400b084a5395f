/*
 * Shows the glove a trade produced: on creation it builds the gear view under the spawn target
 * once, then fills it and the option list from RESULT_GEAR. Closing returns to GearManagementMode
 * with the result's serial passed as ItemSn.
 */
using Marlboro.GameItem;
using UnityEngine;

namespace Champion.UI.Gear
{
	public class UIGearExchangeResultPopup : GloveActionResult
	{
		[SerializeField]
		private Transform gearSpawnTarget;

		[SerializeField]
		private GameObject gearSpawnPrefab;

		[SerializeField]
		private UIGearOptionGroupContainer gearOptions;

		private UIGearItem gearItem;

		private GearItem _resultGear;

		public override void OnCreate(Intent it)
		{
			base.OnCreate(it);
			_resultGear = (it["RESULT_GEAR"] as GearItem);
			if (gearItem == null)
			{
				gearItem = GameObjectUtils.AttatchObject<UIGearItem>(gearSpawnTarget, gearSpawnPrefab);
			}
			if (gearItem != null)
			{
				gearItem.Set(_resultGear);
			}
			if (gearOptions != null)
			{
				gearOptions.Set(_resultGear);
			}
		}

		public override void OnClose()
		{
			Intent intent = new Intent();
			intent.AddIntentData("ItemSn", _resultGear.sn);
			MonoSingleton<GameManager>.instance.Back("GearManagementMode", intent);
		}
	}
}

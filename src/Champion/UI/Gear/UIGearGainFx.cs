using Marlboro.Constants;
using Marlboro.GameItem;
using UnityEngine;

namespace Champion.UI.Gear
{
	/// <summary>
	/// The glow over a reward icon for a sponsor's premium gear: Show plays it in the gear's premium
	/// look (PremiumGearType name of the style), Hide stops it.
	/// </summary>
	public class UIGearGainFx : MonoBehaviour
	{
		[SerializeField]
		private UIWidgetStyleController premiumStyle;

		[SerializeField]
		private GameObject effect;

		public void Show(GearItemData gearData)
		{
			if (gearData == null)
			{
				Hide();
				return;
			}
			gameObject.SetActive(true);
			if (premiumStyle != null)
			{
				premiumStyle.Select(EnumUtil<PremiumGearType>.Instance.GetEnumString(gearData.premiumGear));
			}
			if (effect != null)
			{
				effect.SetActive(true);
			}
		}

		public void Hide()
		{
			if (effect != null)
			{
				effect.SetActive(false);
			}
			gameObject.SetActive(false);
		}
	}
}

using Marlboro.GameItem;
using UnityEngine;

namespace Champion.UI.Gear
{
	/// <summary>
	/// A material of the material list: its card and how many the player holds.
	/// </summary>
	public class UIGearMaterialInventory : UIGearMaterial
	{
		[SerializeField]
		private UILabel countLabel;

		public int count { get; private set; }

		public void Set(GearMaterialData material, int held)
		{
			Set(material);
			count = held;
			if (countLabel != null)
			{
				countLabel.text = held.ToString("n0");
			}
		}
	}
}

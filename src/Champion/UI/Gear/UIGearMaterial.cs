/*
 * Shows a grade-up material's card and keeps the material in data. Set redraws the icon, name and
 * rarity frame. A null material hides the icon, empties the name and selects the frame's default
 * style.
 */
using Marlboro.GameItem;
using Marlboro.StringTable;
using UnityEngine;

namespace Champion.UI.Gear
{
	/// <summary>
	/// A gear grade-up material's card: its icon, name and rarity frame.
	/// </summary>
	public class UIGearMaterial : MonoBehaviour
	{
		[SerializeField]
		private UITexture icon;

		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UIWidgetStyleController rarityStyle;

		public GearMaterialData data { get; private set; }

		public virtual void Set(GearMaterialData material)
		{
			data = material;
			bool has = material != null;
			if (icon != null)
			{
				icon.gameObject.SetActive(has);
				if (has)
				{
					icon.Set(material);
				}
			}
			if (nameLabel != null)
			{
				nameLabel.text = has ? StringTable.Instance.GetItem(material.nameID) : string.Empty;
			}
			if (rarityStyle != null)
			{
				// The material's int rarity is cast to Rarity, and that enum's name picks the
				// frame style.
				rarityStyle.Select(has ? EnumUtil<Rarity>.Instance.GetEnumString((Rarity)material.rarity) : rarityStyle.DefaultStyleName);
			}
		}
	}
}

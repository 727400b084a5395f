/*
 * Shows one gear card from an owned gear or a bare table entry. Set(GearItem) looks up the table
 * data by id, and Set(GearItemData) clears Target; both then call Invalidate to redraw. Without
 * item data the icon hides, the name empties and the frame takes its default style.
 */
using Marlboro.GameItem;
using Marlboro.StringTable;
using UnityEngine;

namespace Champion.UI.Gear
{
	/// <summary>
	/// A gear's card: its icon, name and rarity frame, from the player's gear (Set(GearItem)) or from
	/// the table alone (Set(GearItemData), Target then null).
	/// </summary>
	public class UIGearItem : MonoBehaviour
	{
		[SerializeField]
		private UITexture icon;

		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UILabel levelLabel;

		[SerializeField]
		private UIWidgetStyleController rarityStyle;

		public GearItem Target { get; private set; }

		public GearItemData ItemData { get; private set; }

		public void Set(GearItem target)
		{
			Target = target;
			// A table entry that is not gear data casts to null, which leaves an empty card.
			ItemData = target != null ? GameItemTable.Instance.GetItemData(target.id) as GearItemData : null;
			Invalidate();
		}

		public void Set(GearItemData itemData)
		{
			Target = null;
			ItemData = itemData;
			Invalidate();
		}

		public void Invalidate()
		{
			bool has = ItemData != null;
			if (icon != null)
			{
				icon.gameObject.SetActive(has);
				if (has)
				{
					icon.Set(ItemData);
				}
			}
			if (nameLabel != null)
			{
				nameLabel.text = has ? StringTable.Instance.GetItem(ItemData.nameID) : string.Empty;
			}
			if (levelLabel != null)
			{
				// The level needs an owned gear, so table-only cards show none.
				levelLabel.text = Target != null ? StringTable.Instance.GetGloveLevelName(Target, Target.level) : string.Empty;
			}
			if (rarityStyle != null)
			{
				rarityStyle.Select(has ? EnumUtil<Rarity>.Instance.GetEnumString((Rarity)ItemData.rarity) : rarityStyle.DefaultStyleName);
			}
		}
	}
}

using Marlboro.GameItem;
using Marlboro.StringTable;
using UnityEngine;

namespace Champion.UI.Gear
{
	/// <summary>
	/// A row of the gear set tooltip: one piece of the set, owned (Set(GearItem): the player's gear,
	/// with the owned check) or still to collect (Set(GearItemData): the table's piece, greyed).
	/// </summary>
	public class UIGearItemSetProgress : MonoBehaviour
	{
		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UIToggle ownToggle;

		[SerializeField]
		private Color ownColor = Color.white;

		[SerializeField]
		private Color missingColor = Color.gray;

		public void Set(GearItem own)
		{
			GearItemData data = own != null ? GameItemTable.Instance.GetItemData(own.id) as GearItemData : null;
			Show(data, own != null);
		}

		public void Set(GearItemData data)
		{
			Show(data, false);
		}

		private void Show(GearItemData data, bool owned)
		{
			if (nameLabel != null)
			{
				nameLabel.text = data != null ? StringTable.Instance.GetItem(data.nameID) : string.Empty;
				nameLabel.color = owned ? ownColor : missingColor;
			}
			if (ownToggle != null)
			{
				ownToggle.value = owned;
			}
		}
	}
}

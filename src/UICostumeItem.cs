/*
 * Displays a costume item card: its icon, rarity name and rarity style. Either Set overload stores
 * the item and then calls Invalidate to redraw. Subclasses can override the virtual members to
 * change or add drawing.
 */
using Champion.UI;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UICostumeItem : MonoBehaviour
{
	[Header("Common")]
	[SerializeField]
	private UITexture texCostumeIcon;
	[SerializeField]
	private UILabelHelper labelType;

	[Header("Rarity")]
	[SerializeField]
	private UILabelHelper labelRarity;
	[SerializeField]
	private string formatRarityName;
	[SerializeField]
	private UIWidgetStyleController rarityStyle;

	public GameItem Target { get; private set; }

	public CostumeItemData ItemData { get; private set; }

	public virtual void Set(GameItem target)
	{
        Target = target;
		ItemData = target.GetItemData<CostumeItemData>();

		Invalidate();
	}

	public virtual void Set(CostumeItemData itemData)
	{
        // Target is null when the card is built from data alone, so code reading Target must
        // handle that.
        Target = null;
		ItemData = itemData;

		Invalidate();
	}

	public virtual void Invalidate()
	{
		UpdateGearIcon();
		UpdateRarity();
		// The type label is always cleared here.
		if (labelType != null)
			labelType.DoRefresh(string.Empty);
	}
	
	protected virtual void UpdateGearIcon()
	{
		if (texCostumeIcon == null)
			return;

		texCostumeIcon.SetTexture(ItemData.iconName);
	}

	protected virtual void UpdateRarity()
	{
		if (labelRarity != null)
		{
          	// The rarity number fills the format to form a string-table key. For example, a format
          	// of "rarity_{0}" with rarity 3 gives "rarity_3".
          	var stringKey = string.Format(formatRarityName, ItemData.rarity);
			var rarityName = StringTable.Instance.GetItem(stringKey);
			labelRarity.DoRefresh(rarityName);
		}

		if (rarityStyle != null)
		{
			// The rarity number is cast to Rarity, and that enum's name selects the style entry
			// with the same name.
			var enumString = EnumUtil<Rarity>.Instance.GetEnumString((Rarity)ItemData.rarity);
			rarityStyle.Select(enumString);
		}
	}
}

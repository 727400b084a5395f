using System.Collections.Generic;
using Marlboro.GameItem;
using Marlboro.Shop;
using UnityEngine;

/// <summary>
/// The costume shop and wardrobe (scene ShowCostumeShop): a tab per costume type, the type's costumes as cards
/// (UICostumeItem, named "Costume_" and the item id, its Name label the costume's name), and the touched costume's detail (UIPurchaseCostume), which
/// sends its buttons back here: DoEquip (wear the owned costume), DoSetItemEquip (wear every piece of its set) and
/// TryPurchase (buy it through its shop product); an owned costume's Colour takes its next colour. The scenes OutfitMode,
/// MakeupMode and CharacterMode show it too.
/// </summary>
public class UICostumeShopPanel : UIPanelActivity
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private UIPurchaseCostume detail;

	// The costume types of the tabs, in order; the first is shown on entry.
	[SerializeField]
	private CostumeType[] types = new CostumeType[] { CostumeType.Clothes };

	// The card of a costume, under prefabs/ui/uiitems.
	[SerializeField]
	private string itemName = "CostumeItem";

	// The colours a costume comes in (the detail's Colour button takes the next, GameItem/requestItemColorUpdate).
	[SerializeField]
	private int colorCount = 3;

	// The detail's colour of the touched owned costume (among the owned costume's buttons).
	[SerializeField]
	private UILabel colorLabel;

	private CostumeType curType;
	private CostumeItemData selected;
	private readonly List<GameObject> cards = new List<GameObject>();

	public override void OnEnter()
	{
		base.OnEnter();
		if (detail != null)
		{
			detail.Show(false);
		}
		ShowType(types != null && types.Length > 0 ? types[0] : CostumeType.Clothes);
	}

	public void OnClickFaceBase()
	{
		ShowType(CostumeType.FaceBase);
	}

	public void OnClickClothes()
	{
		ShowType(CostumeType.Clothes);
	}

	private void ShowType(CostumeType type)
	{
		curType = type;
		selected = null;
		if (detail != null)
		{
			detail.Show(false);
		}
		foreach (GameObject card in cards)
		{
			Destroy(card);
		}
		cards.Clear();

		List<CostumeItemData> items = MonoSingleton<GameItemManager>.instance.GetCostumeItemDataByType(type);
		if (items == null || grid == null)
		{
			return;
		}
		string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, itemName);
		foreach (CostumeItemData item in items)
		{
			UICostumeItem card = GameObjectUtils.AttatchObject<UICostumeItem>(grid.transform, path);
			if (card == null)
			{
				continue;
			}
			card.gameObject.name = "Costume_" + item.itemID;
			card.Set(item);
			// The card's name (its view's Name label; UICostumeItem shows icon and rarity only).
			Transform cardName = card.transform.Find("Name");
			if (cardName != null && cardName.GetComponent<UILabel>() != null)
			{
				cardName.GetComponent<UILabel>().text = Marlboro.StringTable.StringTable.Instance.GetItem(item.nameID);
			}
			CostumeItemData cardItem = item;
			UIEventListener.Get(card.gameObject).onClick = go => Select(cardItem);
			cards.Add(card.gameObject);
		}
		grid.Reposition();
	}

	private void Select(CostumeItemData item)
	{
		selected = item;
		if (detail != null)
		{
			detail.Show(true);
			detail.Init(gameObject, item);
		}
		InventoryItem owned = Owned(item);
		if (colorLabel != null && owned != null)
		{
			colorLabel.text = Marlboro.StringTable.StringTable.Instance.Format("Scene_Costum_Color", owned.costumeColor + 1);
		}
	}

	private static InventoryItem Owned(CostumeItemData item)
	{
		List<InventoryItem> owned = MonoSingleton<GameItemManager>.instance.GetCostumeItemsInMyList(item.itemID);
		return owned != null && owned.Count > 0 ? owned[0] : null;
	}

	// The touched owned costume in its next colour.
	void OnClickColor()
	{
		InventoryItem owned = selected != null ? Owned(selected) : null;
		if (owned == null)
		{
			return;
		}
		short color = (short)((owned.costumeColor + 1) % colorCount);
		GameItemService.RequestItemColorUpdate(owned.sn, color, (result, req, ack) =>
		{
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			owned.costumeColor = color;
			RefreshSelected();
		});
	}

	// After a change of what the player owns or wears: the detail again, and the boxer in the worn costumes.
	private void RefreshSelected()
	{
		if (selected != null)
		{
			Select(selected);
		}
	}

	void DoEquip()
	{
		if (selected == null)
		{
			return;
		}
		MonoSingleton<GameItemManager>.instance.RequestItemEquip(selected.itemID, RefreshSelected);
	}

	void DoSetItemEquip(List<CostumeItemData> set)
	{
		if (set == null || set.Count == 0)
		{
			return;
		}
		List<KeyValuePair<long, short>> pieces = new List<KeyValuePair<long, short>>();
		List<InventoryItem> owneds = new List<InventoryItem>();
		foreach (CostumeItemData piece in set)
		{
			InventoryItem owned = Owned(piece);
			if (owned == null)
			{
				return;
			}
			pieces.Add(new KeyValuePair<long, short>(owned.sn, (short)piece.costumeType));
			owneds.Add(owned);
		}
		// The manager only puts its worn list on again: each piece is marked worn, as Wear marks one (EquipItem).
		MonoSingleton<GameItemManager>.instance.RequestItemEquipAll(pieces, () =>
		{
			for (int i = 0; i < owneds.Count; i++)
			{
				MonoSingleton<GameItemManager>.instance.EquipItem(owneds[i], pieces[i].Value);
			}
			RefreshSelected();
		});
	}

	void TryPurchase()
	{
		if (selected == null)
		{
			return;
		}
		ShopData product = GameItemManager.GetPurchaseData(selected);
		if (product == null)
		{
			return;
		}
		// Too little gold or cash: the shortage popup, as a shop product's Buy (UIShopProductBase.BuyItem) shows it, on
		// to the shop.
		bool isCash = product.priceType == "C";
		if (!UIPopupShortcut.CheckMoney(product.priceAmount, isCash, false, true))
		{
			UIPopupShortcut.ShowNotEnoughResource(isCash, () => UIPanelManager.ShowInAppPurchase());
			return;
		}
		MonoSingleton<GameItemManager>.instance.RequestBuyCostumeItem(product.id, RefreshSelected);
	}
}

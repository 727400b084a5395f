/*
 * Builds one shop row from a GachaPriceItem. Create loads the prefab named in the UI item folder
 * and calls Init, which stores the offer and the purchase callback and fills each serialized
 * widget that is assigned, skipping any left empty. OnClickPurchase asks GameItemManager to buy
 * the held offer's SalesCount draws. When the purchase answers, the popup shows first and then the
 * stored callback runs. A click before Init does nothing, since item stays null until then.
 */
using System;
using System.Collections.Generic;
using Marlboro.Rewards;
using UnityEngine;

namespace Marlboro.Gacha
{
	/// <summary>
	/// A gacha offer of the shop's gacha tab: its name, its box, how many draws (and bonus draws) for
	/// what price, and the discount mark. Buying it draws the gloves, shows them in the glove result
	/// popup and tells the list, which refreshes.
	/// </summary>
	public class GachaListItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UITexture boxTexture;

		[SerializeField]
		private UILabelHelper countLabel;

		[SerializeField]
		private UILabelHelper bonusLabel;

		[SerializeField]
		private UILabel priceLabel;

		[SerializeField]
		private UISprite priceIcon;

		[SerializeField]
		private GameObject discountMark;

		private GachaPriceItem item;

		private Action onPurchase;

		public GachaPriceItem Item
		{
			get { return item; }
		}

		public static GachaListItem Create(Transform parent, GachaPriceItem item, string prefabName, Action onPurchase)
		{
			string path = MonoSingleton<global::Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, prefabName);
			GachaListItem listItem = GameObjectUtils.AttatchObject<GachaListItem>(parent, path);
			// When the attach yields null, Init is skipped and the caller receives null.
			if (listItem != null)
			{
				listItem.Init(item, onPurchase);
			}
			return listItem;
		}

		public void Init(GachaPriceItem priceItem, Action onPurchaseComplete)
		{
			item = priceItem;
			onPurchase = onPurchaseComplete;
			gameObject.SetActive(true);
			// For example, GachaIdx 7 names the object "Gacha_7".
			gameObject.name = "Gacha_" + item.GachaIdx;

			GameItemManager items = MonoSingleton<GameItemManager>.instance;
			if (nameLabel != null)
			{
				nameLabel.text = items.GetCommonGoodsName(item);
			}
			if (boxTexture != null)
			{
				boxTexture.mainTexture = TextureExtensions.LoadGachaBoxTexture(items.GetGachaBoxImageName(item));
			}
			if (countLabel != null)
			{
				countLabel.DoRefresh(item.SalesCount);
			}
			if (bonusLabel != null)
			{
				// A bonus count of 0 or less hides the label and leaves its text unrefreshed.
				bonusLabel.gameObject.SetActive(item.BonusSalesCount > 0);
				if (item.BonusSalesCount > 0)
				{
					bonusLabel.DoRefresh(item.BonusSalesCount);
				}
			}
			if (priceLabel != null)
			{
				priceLabel.text = item.PriceAmount.ToString(StringTableExtension.NumberFormat);
			}
			if (priceIcon != null)
			{
				priceIcon.spriteName = item.PriceType.GetPriceIconName();
			}
			if (discountMark != null)
			{
				discountMark.SetActive(item.IsDiscountSales);
			}
		}

		public void OnClickPurchase()
		{
			if (item == null)
			{
				return;
			}

			// The lambda captures this local rather than the field, so a later Init that rebinds
			// item does not change which offer the popup names.
			GachaPriceItem bought = item;
			MonoSingleton<GameItemManager>.instance.RequestBuyGachaItem(bought, bought.SalesCount, (Intent it) =>
			{
				// The "ITEMS" entry is read with an as cast, so an entry of another type reaches
				// the popup as null.
				UIPopupUtil.ShowGloveResultPopup(it["ITEMS"] as List<GameItemReward>,
					MonoSingleton<GameItemManager>.instance.GetCommonGoodsName(bought), bought);
				if (onPurchase != null)
				{
					onPurchase();
				}
			});
		}
	}
}

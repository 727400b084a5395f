/*
 * The glove gacha's requests.
 *   "Gacha/RequestGachaInfo"      GACHA_IDX_LIST [int] (the gachas asked for; empty: every one)
 *                                 -> GACHA_SHOP_LIST [GachaPriceItem], GACHA_ITEM_LIST {gacha idx: [GachaItemSaleInfo]}
 *                                    (what each gacha may give)
 *   "Gacha/RequestPurchaseGacha"  GACHA_IDX, SALE_IDX (the offer bought: its SalesCount)
 *                                 -> REWARD_LIST [GameItemReward] (the gloves drawn, applied here),
 *                                    BONUS_ITEM (GachaItemSaleInfo, the bonus drawn; absent without one),
 *                                    TICKET_REMAIN_INFO (GachaTicketHoldingAmount, the ticket paid with),
 *                                    GACHA_DISCOUNT_LIST [GachaDiscountData] (the discounts after it),
 *                                    USER_DATA and the player's changed wealth (PCDataManager.RefreshProfile)
 * The game data holds the same lists (MaldivesGacha).
 */
using System;
using System.Collections.Generic;

using Marlboro.Rewards;
using MaldivesUnity;
using MaldivesUnity.LitJson;

namespace Marlboro.Gacha
{
	public static class GachaService
	{
		public delegate void OnDownloadGachaInfo(MaldivesResult result, Dictionary<int, List<GachaPriceItem>> shopInfo, Dictionary<int, List<GachaItemSaleInfo>> gachaTable);
		public delegate void OnPurchaseGacha(MaldivesResult result, List<GameItemReward> rewardList, JsonData profile, GachaTicketHoldingAmount ticketRemainAmount, List<GachaDiscountData> discountData, GachaItemSaleInfo bonusItem);

		/// <summary>
		/// The offers and contents of the gachas asked for (all where gachaIdxTable is null or empty), by
		/// gacha.
		/// </summary>
		public static void DownloadGachaInfo(OnDownloadGachaInfo callback, int[] gachaIdxTable)
		{
			JsonData packet = new JsonData();
			JsonData idxList = new JsonData();
			idxList.SetJsonType(JsonType.Array);
			if (gachaIdxTable != null)
			{
				foreach (int idx in gachaIdxTable)
				{
					idxList.Add(idx);
				}
			}
			packet["GACHA_IDX_LIST"] = idxList;

			MaldivesUnityController.Instance.SendPacket("Gacha/RequestGachaInfo", packet, (MaldivesResult result, JsonData req, JsonData ack) =>
			{
				Dictionary<int, List<GachaPriceItem>> shopInfo = null;
				Dictionary<int, List<GachaItemSaleInfo>> gachaTable = null;
				if (result.isSuccess)
				{
					shopInfo = GachaService.GroupPrices(GachaService.ReadList<GachaPriceItem>(ack, "GACHA_SHOP_LIST"));
					gachaTable = GachaService.Read<Dictionary<int, List<GachaItemSaleInfo>>>(ack, "GACHA_ITEM_LIST") ?? new Dictionary<int, List<GachaItemSaleInfo>>();
				}
				if (callback != null)
				{
					callback(result, shopInfo, gachaTable);
				}
			});
		}

		/// <summary>
		/// Buys an offer of a gacha; the gloves drawn are put in the inventory.
		/// </summary>
		public static void PurchaseGacha(int gachaIdx, int saleIdx, OnPurchaseGacha callback)
		{
			JsonData packet = new JsonData();
			packet["GACHA_IDX"] = gachaIdx;
			packet["SALE_IDX"] = saleIdx;

			MaldivesUnityController.Instance.SendPacket("Gacha/RequestPurchaseGacha", packet, (MaldivesResult result, JsonData req, JsonData ack) =>
			{
				List<GameItemReward> rewards = null;
				JsonData profile = null;
				GachaTicketHoldingAmount ticket = null;
				List<GachaDiscountData> discounts = null;
				GachaItemSaleInfo bonus = null;
				if (result.isSuccess)
				{
					rewards = GachaService.ReadList<GameItemReward>(ack, "REWARD_LIST") ?? new List<GameItemReward>();
					ticket = GachaService.Read<GachaTicketHoldingAmount>(ack, "TICKET_REMAIN_INFO");
					discounts = GachaService.ReadList<GachaDiscountData>(ack, "GACHA_DISCOUNT_LIST");
					bonus = GachaService.Read<GachaItemSaleInfo>(ack, "BONUS_ITEM");
					profile = ack.ContainsKey("USER_DATA") ? ack["USER_DATA"] : null;

					PCDataManager.instance.RefreshProfile(ack);
					RewardService.ApplyReward(rewards);
				}
				if (callback != null)
				{
					callback(result, rewards, profile, ticket, discounts, bonus);
				}
			});
		}

		/// <summary>
		/// The offers by gacha, each gacha's in the order of their sales counts.
		/// </summary>
		public static Dictionary<int, List<GachaPriceItem>> GroupPrices(List<GachaPriceItem> prices)
		{
			Dictionary<int, List<GachaPriceItem>> shops = GachaService.Group(prices, price => price.GachaIdx);
			foreach (List<GachaPriceItem> list in shops.Values)
			{
				list.Sort((a, b) => a.SalesCount.CompareTo(b.SalesCount));
			}
			return shops;
		}

		private static Dictionary<int, List<T>> Group<T>(List<T> items, Func<T, int> key) where T : class
		{
			Dictionary<int, List<T>> groups = new Dictionary<int, List<T>>();
			if (items == null)
			{
				return groups;
			}
			foreach (T item in items)
			{
				if (item == null)
				{
					continue;
				}
				List<T> group;
				if (!groups.TryGetValue(key(item), out group))
				{
					group = new List<T>();
					groups.Add(key(item), group);
				}
				group.Add(item);
			}
			return groups;
		}

		private static T Read<T>(JsonData ack, string key) where T : class
		{
			if (!ack.ContainsKey(key) || ack[key] == null)
			{
				return null;
			}
			return JsonMapper.ToObject<T>(ack[key].ToJson());
		}

		private static List<T> ReadList<T>(JsonData ack, string key)
		{
			if (!ack.ContainsKey(key) || ack[key] == null)
			{
				return null;
			}
			return JsonMapper.ToObject<List<T>>(ack[key].ToJson());
		}
	}
}

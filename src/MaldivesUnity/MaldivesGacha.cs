/*
 * The glove gacha's state: its offers and contents by gacha, the player's gacha tickets and the
 * discounts running for the player.
 * Game data (Intent), read when the game shop starts (MaldivesGameShop.Init):
 *   GACHA_SHOP_LIST [GachaPriceItem], GACHA_ITEM_LIST {gacha idx: [GachaItemSaleInfo]}, GACHA_TICKET_LIST
 *   [GachaTicketHoldingAmount: TicketID, TicketHoldingAmount], GACHA_DISCOUNT_LIST [GachaDiscountData].
 * Purchases go through GachaService ("Gacha/RequestPurchaseGacha").
 * The dictionaries are kept and updated in place: GameItemManager holds them.
 */
using System.Collections.Generic;

using Marlboro.Gacha;

namespace MaldivesUnity
{
	public class MaldivesGacha : MaldivesBase<MaldivesGacha>
	{
		/// <summary>
		/// The offers by gacha (GachaIdx), each gacha's in the order of their sales counts.
		/// </summary>
		public Dictionary<int, List<GachaPriceItem>> GachaShops { get; private set; }

		/// <summary>
		/// What each gacha may give, by gacha.
		/// </summary>
		public Dictionary<int, List<GachaItemSaleInfo>> GachaShopDetailInfo { get; private set; }

		/// <summary>
		/// The player's gacha tickets, by the ticket's id (an offer's PriceItemId).
		/// </summary>
		public Dictionary<int, GachaTicketHoldingAmount> GachaTickets { get; private set; }

		/// <summary>
		/// The discounts running for the player.
		/// </summary>
		public List<GachaDiscountData> GachaDiscountList { get; private set; }

		public MaldivesGacha()
		{
			this.GachaShops = new Dictionary<int, List<GachaPriceItem>>();
			this.GachaShopDetailInfo = new Dictionary<int, List<GachaItemSaleInfo>>();
			this.GachaTickets = new Dictionary<int, GachaTicketHoldingAmount>();
			this.GachaDiscountList = new List<GachaDiscountData>();
		}

		public override void Init(Intent it)
		{
			MaldivesGacha.Replace(this.GachaShops, GachaService.GroupPrices(MaldivesGacha.FromIntent<List<GachaPriceItem>>(it, "GACHA_SHOP_LIST")));
			MaldivesGacha.Replace(this.GachaShopDetailInfo, MaldivesGacha.FromIntent<Dictionary<int, List<GachaItemSaleInfo>>>(it, "GACHA_ITEM_LIST") ?? new Dictionary<int, List<GachaItemSaleInfo>>());

			this.GachaTickets.Clear();
			List<GachaTicketHoldingAmount> tickets = MaldivesGacha.FromIntent<List<GachaTicketHoldingAmount>>(it, "GACHA_TICKET_LIST");
			if (tickets != null)
			{
				foreach (GachaTicketHoldingAmount ticket in tickets)
				{
					this.RefreshTIcket(ticket);
				}
			}

			this.RefreshDiscount(MaldivesGacha.FromIntent<List<GachaDiscountData>>(it, "GACHA_DISCOUNT_LIST"));
			this.isBusy = false;
			base.Init(it);
		}

		/// <summary>
		/// The player now holds that many of the ticket.
		/// </summary>
		public void RefreshTIcket(GachaTicketHoldingAmount ticket)
		{
			if (ticket == null)
			{
				return;
			}
			this.GachaTickets[ticket.TicketID] = ticket;
		}

		/// <summary>
		/// Buys an offer (the gacha's, by its sales count); the tickets and discounts follow the answer.
		/// </summary>
		public void PurchaseGachaItem(int gachaIdx, int saleIdx, GachaService.OnPurchaseGacha callback)
		{
			this.isBusy = true;
			GachaService.PurchaseGacha(gachaIdx, saleIdx, (result, rewardList, profile, ticketRemainAmount, discountData, bonusItem) =>
			{
				this.isBusy = false;
				if (result.isSuccess)
				{
					this.RefreshTIcket(ticketRemainAmount);
					if (discountData != null)
					{
						this.RefreshDiscount(discountData);
					}
				}
				if (callback != null)
				{
					callback(result, rewardList, profile, ticketRemainAmount, discountData, bonusItem);
				}
			});
		}

		private void RefreshDiscount(List<GachaDiscountData> discounts)
		{
			this.GachaDiscountList.Clear();
			if (discounts != null)
			{
				this.GachaDiscountList.AddRange(discounts.FindAll(discount => discount != null));
			}
		}

		private static void Replace<T>(Dictionary<int, T> target, Dictionary<int, T> source)
		{
			target.Clear();
			foreach (KeyValuePair<int, T> pair in source)
			{
				target.Add(pair.Key, pair.Value);
			}
		}
	}
}

/*
 * Fills a scrolling table with shop product slots for the CRM conditions passed in the intent,
 * logs how the popup was opened and closed, and tracks purchases made while it is open. OnCreate
 * builds the slots, subscribes to purchase success and starts a once-a-second coroutine that
 * refreshes each slot's timer; OnClose removes the subscription and stops the coroutine. The
 * openAuto flag, read from the AUTO key, picks the automatic or manual variant of every log event,
 * and purchased suppresses the close log.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Marlboro.Shop;
using Champion.Game;

namespace Champion.UI
{
	public class UIShopAlarmPopup : UIPopupActivity 
	{
		[SerializeField]
		UIScrollView scrollView;

		[SerializeField]
		UITable table;

		List<CRMConditionInfo> items;
		List<UIShopProductBase> products;

		bool openAuto = false;
		bool purchased = false;

		public override void OnCreate(Intent context)
		{
			this.openAuto = false;
			this.purchased = false;

			if(context != null)
			{
				if(context.Contains("ITEMS") == true)
				{
					this.items = context.GetValue<List<CRMConditionInfo>>("ITEMS");
				}

				if(context.Contains("AUTO") == true)
				{
					this.openAuto = context.GetValue<bool>("AUTO");
				}
			}

			// Without items or a table, nothing is built, logged, subscribed or started; OnClose
			// still runs its unsubscribe and close log.
			if(this.items == null || this.table == null)
			{
				return;
			}

			this.products = new List<UIShopProductBase>();

			foreach(var item in this.items)
			{
				ShopBaseData data = ShopPurchaseTable.Instance.GetPurchaseData(item.crm_id);
				UIShopProductBase slot = UIShopProductBase.CreateSlot(this.table.gameObject, data.productID, ShopCategory.DC);

				if(slot != null)
				{
					slot.Refresh();
					this.products.Add(slot);
				}

				// The CRM notification is set for every item, even when no slot could be created
				// for it.
				NotificationExtension.CRM.Set(item.crm_id);
			}

			this.table.repositionNow = true;

			LogBase.ActionName name = this.openAuto ? LogBase.ActionName.shop_dc_popup_open_auto : LogBase.ActionName.shop_dc_popup_open;
			LogManager.instance.UserAction(name);

			MaldivesUnity.MaldivesPurchase.Instance.PurchaseSucceeded += this.OnPurchaseSucceeded;

			this.StartCoroutine("UpdateTime");

			this.AutoScroll();
		}

		private void AutoScroll()
		{
			if(this.scrollView == null || this.scrollView.shouldMoveHorizontally == false || this.products == null || this.products.Count == 0)
			{
				return;
			}

			Transform firstItemTransform = this.products[0].transform;
			// Moving by the negative local position of the first slot brings it to the view's
			// origin; RestrictWithinBounds then pulls the view back if that overshoots the
			// content.
			this.scrollView.MoveRelative(-firstItemTransform.localPosition);
			this.scrollView.RestrictWithinBounds(true);
		}

		private void OnPurchaseSucceeded(int productId)
		{
			var info = PCDataManager.instance.GetCrmInfo(productId);
			// Only a product whose CRM info is marked bought counts, and marking purchased makes
			// OnClose skip the close log.
			if(info != null && info.buy == true)
			{
				LogBase.ActionName name = this.openAuto ? LogBase.ActionName.shop_dc_popup_purchase_auto : LogBase.ActionName.shop_dc_popup_purchase;
				LogManager.instance.UserAction(name, new string[] { productId.ToString() });

				this.purchased = true;
			}
		}

		public override void OnClose()
		{
			if(MaldivesUnity.MaldivesPurchase.Available == true)
			{
				MaldivesUnity.MaldivesPurchase.Instance.PurchaseSucceeded -= this.OnPurchaseSucceeded;
			}

			if(this.purchased == false)
			{
				LogBase.ActionName name = this.openAuto ? LogBase.ActionName.shop_dc_popup_close_auto : LogBase.ActionName.shop_dc_popup_close;
				LogManager.instance.UserAction(name);
			}
			this.StopCoroutine("UpdateTime");
		}

		private IEnumerator UpdateTime()
		{
			while (true) 
			{
				for (int i = 0; i < this.products.Count; i++) 
				{
					this.products [i].UpdateTime ();
				}

				yield return new WaitForSeconds (1f);
			}
		}
	}
}

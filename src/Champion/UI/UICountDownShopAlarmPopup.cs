/*
 * Lists countdown CRM shop products passed in as "ITEMS" and shows a deadline. OnCreate creates a
 * product slot for each item and subscribes to purchase success. It then starts a coroutine that,
 * once per second, updates every product's timer and the deadline label. OnClose removes the
 * purchase subscription and stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Marlboro;
using Marlboro.Shop;
using Marlboro.Xml;
using MaldivesUnity;
using MaldivesUnity.Util;
using static Champion.Game.NotificationExtension;

namespace Champion.UI
{
	public class UICountDownShopAlarmPopup : UIPopupActivity
	{
		[SerializeField]
		private UIScrollView scrollView;
		[SerializeField]
		private UITable table;
		private List<CRMConditionInfo> items;
		private List<UIShopProductBase> products; //생성한 아이템은 여기에 담아둔다.

		[SerializeField]
		private UILabelHelper deadlineTime;

		private bool purchased;

		public override void OnCreate(Intent context)
		{
			purchased = false;

			if (context != null)
			{
				if (context.Contains("ITEMS"))
				{
					items = context.GetValue<List<CRMConditionInfo>>("ITEMS");
				}
			}

			// With no items or no table, nothing is built, nothing is subscribed and the coroutine
			// is not started.
			if (items == null || table == null) return;

			products = new List<UIShopProductBase>();

			foreach (CRMConditionInfo item in items)
			{
				ShopBaseData bd = ShopPurchaseTable.Instance.GetPurchaseData(item.crm_id);
				// Slots are created under the table as CRM products; a null slot is skipped but
				// CRM.Set still runs for its id.
				UIShopProductBase product = UIShopProductBase.CreateSlot(table.gameObject, bd.productID, ShopCategory.CRMProduct);
				if (product != null)
				{
					product.Refresh();
					products.Add(product);
				}

				CRM.Set(item.crm_id);
			}

			table.repositionNow = true;

			MaldivesPurchase.Instance.PurchaseSucceeded += OnPurchaseSucceeded;

			// The label shows "---" unless the first item exists, in which case it shows the time
			// left until that item expires.
			deadlineTime.DoRefresh("---");
			if (items[0] != null)
			{
				System.TimeSpan timeSpan = (items[0].expired_date - CommonUtil.UTCNow);
				deadlineTime.DoRefresh(timeSpan.ToString(2));
			}

			StartCoroutine("UpdateTime");

			AutoScroll();
		}

		private void AutoScroll()
		{
			// Scrolling happens only when the view scrolls horizontally and at least one product
			// exists.
			if (scrollView == null || scrollView.shouldMoveHorizontally == false || products == null || products.Count == 0)
			{
				return;
			}

			Transform baseTrans = products[0].transform;
			// The content moves by the negative of the first product's local position, so the
			// first product lands at the view's origin. For example, a product at x=120 is moved
			// by -120. Bounds are restricted afterwards.
			scrollView.MoveRelative(-baseTrans.localPosition);
			scrollView.RestrictWithinBounds(true);
		}

		private void OnPurchaseSucceeded(int productId)
		{
			CRMConditionInfo crminfo = MonoSingleton<PCDataManager>.instance.GetCrmInfo(productId);

			// A purchase counts only when the player's CRM info for that product is marked as
			// bought.
			if (crminfo != null && crminfo.buy)
			{
				LogManager.instance.UserAction(LogBase.ActionName.DEADLINE_POPUP_BUY, productId.ToString());
				purchased = true;
			}
		}

		public override void OnClose()
		{
			if (MaldivesPurchase.Available)
			{
				MaldivesPurchase.Instance.PurchaseSucceeded -= OnPurchaseSucceeded;
			}

			StopCoroutine("UpdateTime");
		}

		private IEnumerator UpdateTime()
		{
			while (true)
			{
				for (int i = 0; i < products.Count; i++)
				{
					products[i].UpdateTime();
				}

				bool bCheck = false;
				// The label shows the remaining time of the first item, in list order, that has
				// not expired. If every item has expired, it shows "---".
				for (int i = 0; i < items.Count; i++)
				{
					if (CommonUtil.IsExpired(items[i].expired_date) == false)
					{
						System.TimeSpan timeSpan = (items[i].expired_date - CommonUtil.UTCNow);
						deadlineTime.DoRefresh(timeSpan.ToString(2));
						bCheck = true;
						break;
					}
				}

				if (!bCheck)
					deadlineTime.DoRefresh("---");

				yield return new WaitForSeconds(1.0f);
			}
		}
	}
}

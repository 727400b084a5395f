/*
 * Lists bank in-app products for the current market in a grid and scrolls to the one matching
 * UIInAppPanel.selectIAPGoodsType. The grid is built once, from the first sales type in SalesTypes
 * that has on-sale items. Each later OnCreate only scrolls again. OnUpdate closes the popup once
 * the purchase status leaves idle.
 */
using MaldivesUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.GameItem;
using Marlboro.Xml;
using NorveVan;

public class UISubscriptionPopup : UIPopupActivity
{
	[UnityEngine.SerializeField]
	private UIGrid grid;
	[UnityEngine.SerializeField]
	private UIScrollView scrollView;

	/// <summary>
	/// Checked in this order; only the first type with any matching items is shown.
	/// </summary>
	private	static SalesType[] SalesTypes = new SalesType[] { SalesType.bank2, SalesType.bank1, SalesType.bank0};

	protected bool initialized = false;

	protected Vector3? _scrollDatumPoint;

	private List<InAppListItem> inAppList = new List<InAppListItem>();

	public override void OnCreate (Intent it)
	{


		// Items are created only on the first OnCreate, so a reopened popup keeps its list and
		// goes straight to the scroll.
		if(!initialized)
		{
			List<InAppItemData> items = new List<InAppItemData> ();
			foreach (var item in InAppItemTable.Items) {
				if (Champion.Util.Configuration.Market == item.Value.MarketType) {
					if (item.Value.GoodsType == eIAPGoodsType.BANK) {
						items.Add (item.Value);
					}
				}
			}		

			if(items == null || items.Count == 0)
			{
				return;
			}

			foreach (SalesType type in SalesTypes)
			{
				List<InAppItemData> targetItems = FindItems(items, type);
				if(targetItems == null || targetItems.Count == 0)
				{
					continue;
				}
				
				targetItems.Sort(_ItemOrderComp);
				
				for (int i = 0 ; i < targetItems.Count; ++i)
				{					
					if(targetItems[i].active == false)
					{
						continue;
					}
					// Items from FindItems already came from the current market, so this filter
					// only acts if the data changes.
					if (targetItems [i].isBill == true && targetItems [i].MarketType != Champion.Util.Configuration.Market) {
						continue;
					}
					InAppListItem item = InAppListItem.Create(targetItems[i].PrefabName, grid.gameObject, targetItems[i]);
					
					if(item != null) {
						inAppList.Add(item);
					}
				}
				// Stops after the first sales type whose item list was not empty, even if none of
				// its items were active.
				break;
			}

			grid.Reposition();
			initialized = true;
		}
		StartCoroutine(ScrollSelectedIAPObject());
	}

	private IEnumerator ScrollSelectedIAPObject()
	{
		// Waits one frame so the grid's new layout is in place before positions are read.
		yield return null;

		if (_scrollDatumPoint == null)
		{
			// Recorded once, so each scroll is measured from the panel's starting position and not
			// from where a past scroll left it.
			_scrollDatumPoint = scrollView.transform.localPosition;
		}
		
		UnityEngine.GameObject selectIAPObject = null;

		if (inAppList != null && inAppList.Count > 0)
		{
			foreach (InAppListItem item in inAppList)
			{
				if (item.itemData.GoodsType ==  UIInAppPanel.selectIAPGoodsType)
				{
					selectIAPObject = item.gameObject;
					break;
				}
			}
		}

		if (scrollView != null && selectIAPObject != null)
		{
			// Moves only along x: an item at local x 600 moves the panel to the start x minus 600,
			// bringing that item to the start spot.
			Vector3 targetPosition = _scrollDatumPoint.Value - new Vector3(selectIAPObject.transform.localPosition.x, 0, 0);
			SpringPanel.Begin(scrollView.gameObject, targetPosition, 3);
		}
	}
	
	private	List<InAppItemData> FindItems(List<InAppItemData> items, SalesType type)
	{
		List<InAppItemData> list = new List<InAppItemData> ();

		if(items == null || items.Count == 0)
		{
			return list;
		}
		
		foreach (InAppItemData item in items)
		{
			if (item.salesType != type)
			{
				continue;
			}

			// Non-billed items must also be on sale by their numeric product ID; billed items skip
			// this check.
			if (item.isBill == false && GameItemManager.IsOnSale(int.Parse(item.productID)) == false)
			{
				continue;
			}
			
			list.Add(item);
		}
		
		return list;
	}

	private class ItemOrderComparer : IComparer<Marlboro.GameItem.InAppItemData>
	{
		public int Compare(Marlboro.GameItem.InAppItemData a, Marlboro.GameItem.InAppItemData b)
		{
			// Sorts by ascending order value.
			return a.order.CompareTo(b.order);
		}
	}

	private static ItemOrderComparer _ItemOrderComp = new ItemOrderComparer();

	public override void OnClose ()
	{

	}

	public override void OnUpdate ()
	{
		// Any status other than idle, such as a started purchase, closes the popup.
		if (MonoSingleton<GameItemManager>.instance.inappSubscriptionStatus != SubscriptionStatus.idle)
		{
			OnCancel();
		}
	}

	public void OnWithdrawal()
	{
		MonoSingleton<NorveVanClient>.instance.OpenWithdraw();
	}
}

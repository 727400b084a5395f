/*
 * Shows one discounted gacha price entry. OnCreate instantiates the prefab and passes the price
 * item and discount data to RefreshItem. RefreshItem caches both, loads the shop image, and starts
 * a countdown coroutine while the discount is unexpired. The countdown rewrites the remaining-time
 * label and, once the expiry passes, broadcasts UpdateDiscountList to the current panel. Pressing
 * the entry shows a tooltip with the discount percentage and time left until OnReleaseItem closes
 * it.
 */
using UnityEngine;
using System.Collections;
using MaldivesUnity;
using Marlboro.Gacha;
using MaldivesUnity.Util;
using Marlboro.Xml;
using Marlboro.StringTable;

public class UIGachaDiscountItem : MonoBehaviour
{
	#region SerializeField
	[SerializeField]
	private UILabel remainTime;
	[SerializeField]
	private UITexture texture;

	[SerializeField]
	private GameObject tooltipParent;
	#endregion
	#region Public Method

	/// <summary>
	/// Returns null without creating anything when either argument is null, so callers must check
	/// the result.
	/// </summary>
	public static UIGachaDiscountItem OnCreate(Transform parent, GachaPriceItem item, GachaDiscountData data)
	{
		if (item == null || data == null)
			return null;

		var path = Constants.instance.GetPrefabPath(eUISourceType.UIITEM, "GachaDiscountItem");
		var discountItem = GameObjectUtils.AttatchObject<UIGachaDiscountItem>(parent, path);
		discountItem.Init(item, data);
		
		return discountItem;
	}
	
	#endregion
	#region Private Method

	/// <summary>
	/// Kept so that a later refresh can stop the running countdown before starting another.
	/// </summary>
	private Coroutine gachaRemainCoroutine;

	private void Init(GachaPriceItem item, GachaDiscountData data)
	{
		RefreshItem(item, data);
	}

	private GachaPriceItem cachedItem;
	private GachaDiscountData cachedData;

	/// <summary>
	/// The cache must be filled before UpdateDiscountInfo, because the expiry check and the
	/// coroutine read cachedData rather than the argument.
	/// </summary>
	public void RefreshItem(GachaPriceItem item, GachaDiscountData data)
	{
		cachedItem = item;
		cachedData = data;

		UpdateTexture(item);
		UpdateDiscountInfo(data);
	}

	private void UpdateTexture(GachaPriceItem item)
	{
		TextureExtensions.DownloadTexture(texture, this, item.GachaShopImageUrl);
	}

	private void UpdateDiscountInfo(GachaDiscountData data)
	{
		if (gachaRemainCoroutine != null)
			StopCoroutine(gachaRemainCoroutine);

		// An expired discount hides the entry and returns before StartCoroutine, which Unity
		// refuses on an inactive object.
		var availableDiscount = cachedData.DiscountExpireDate > CommonUtil.UTCNow;
		
		gameObject.SetActive(availableDiscount);
		
		if (!availableDiscount)
			return;

		gachaRemainCoroutine = StartCoroutine(OnTimerLabel());
	}

	private IEnumerator OnTimerLabel() 
	{
		var remainTime = (cachedData.DiscountExpireDate - CommonUtil.UTCNow).TotalSeconds;
		var isDiscount = cachedData.DiscountExpireDate > CommonUtil.UTCNow;
		var remainMinute = (int)(remainTime / 60);
		// The first wait is the seconds left beyond whole minutes, and after it the label updates
		// every second. For example, 125 s left gives remainMinute 2 and a first wait of 5 s,
		// while under one minute it waits 1 s.
		var refreshTime = remainMinute >= 1 ? (float) (remainTime - (60 * remainMinute)) : 1;
		
		while (isDiscount) {
			RefreshDiscountLabel();
			yield return new WaitForSeconds(refreshTime);
			refreshTime = 1;
			isDiscount = cachedData.DiscountExpireDate > CommonUtil.UTCNow;
		}

		UIPanelManager.instance.BroadcastToCurPanel("UpdateDiscountList");
	}
	
	void RefreshDiscountLabel()
	{
		var availableDiscount = cachedData.DiscountExpireDate > CommonUtil.UTCNow;

		if (!availableDiscount)
			return;

		var diff = cachedData.DiscountExpireDate - CommonUtil.UTCNow;
		remainTime.text = StringTable.Instance.GetRemainTimeString(diff);
	}

	private bool isPress;
	public void OnPressItem()
	{
		// Repeat presses are ignored until OnReleaseItem clears the flag.
		if (isPress)
		{
			return;
		}

		isPress = true;
		var beforeSaleRatio = string.Empty;
		if (GameItemManager.instance.GachaPrice.ContainsKey(cachedItem.GachaIdx))
		{
			var prices = GameItemManager.instance.GachaPrice[cachedItem.GachaIdx];
			
			for (int i=0; i<prices.Count; i++)
			{
				if (prices[i].SalesCount == cachedItem.SalesCount &&
				    !prices[i].IsDiscountSales)
				{
					float beforePrice = prices[i].PriceAmount;
					float curPrice = cachedItem.PriceAmount;
					// Percentage off against the non-discount price with the same sales count. For
					// example, 100 before and 70 now gives 30; with no match the string stays
					// empty.
					float ratio = (((beforePrice-curPrice)/beforePrice)*100);
					beforeSaleRatio = Mathf.RoundToInt(ratio).ToString();
					break;
				}
			}
		}

		var diffTime = cachedData.DiscountExpireDate - CommonUtil.UTCNow;
		var timeString = StringTable.Instance.GetRemainTimeString(diffTime);
		var goodsName = GameItemManager.instance.GetCommonGoodsName(cachedItem);
		var tooltipString = StringTable.Instance.Format("Scene_Main_Tooltip_GlovesDiscount", goodsName, cachedItem.SalesCount, beforeSaleRatio, goodsName, cachedItem.SalesCount, beforeSaleRatio, timeString);
		UILabelTooltip.OnTooltipStart(tooltipParent, tooltipString);
	}

	public void OnReleaseItem()
	{
		UILabelTooltip.OnToolTipEnd();
		isPress = false;
	}
	
	#endregion
}

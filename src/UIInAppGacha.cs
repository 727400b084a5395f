/*
 * Builds the gacha offer list for a shop tab from a table of price rows and scrolls it to the
 * first offer. On entry the rows come from the item manager. During one tutorial step they come
 * instead from a download for the tutorial's gacha table, falling back to the manager's rows on
 * failure. RefreshList filters each row entry through IsCreatePossiable, reuses pooled list items,
 * and runs again after each purchase through PurchaseComplete.
 */
using UnityEngine;

using Marlboro;
using Marlboro.Gacha;

using System;
using System.Collections;
using System.Collections.Generic;


using MaldivesUnity;
using MaldivesUnity.Util;
using NGUIExtension;


/// <summary>
/// 인앱 가챠
/// </summary>
public class UIInAppGacha : UITabActivity {

#region components
    [SerializeField] private UIGrid grid;
    [SerializeField] private UIScrollView scrollView;
#endregion // components
    [SerializeField] private float DiscountCheckPeriod = 10f;
    /// <summary>
    /// Keyed table of price rows; OnEnterPanel sets it before RefreshList enumerates it.
    /// </summary>
    Dictionary<int, List<GachaPriceItem>> GachaPrice;
    /// <summary>
    /// Pool of list items reused across refreshes; entries past the current count are hidden, not
    /// destroyed.
    /// </summary>
    private List<GachaListItem> cachedList = new List<GachaListItem>();

    Coroutine UpdateCoroutine;

    /// <summary>
    /// Records the scroll view's local position the first time AutoScroll runs and keeps it
    /// afterwards.
    /// </summary>
    protected Vector3? _scrollDatumPoint;

    public override void OnEnterPanel() {
        if(MonoSingleton<TutorialManager>.available
            && MonoSingleton<TutorialManager>.instance.isTutorial
            && MonoSingleton<TutorialManager>.instance.CheckCurrentTutorial(Marlboro.Tutorial.TutorialID.TUTORIAL_5)) {
            // The callback refreshes and scrolls only after the download completes, so the list is
            // built once the data has arrived.
            GachaService.DownloadGachaInfo(
                (download_result, shopInfo, gachaTable) => {
                    if(download_result.isSuccess) {
                        GachaPrice = shopInfo;
                    } else {
                        GachaPrice = MonoSingleton<GameItemManager>.instance.GachaPrice;
                    }
                    RefreshList();
                    StartCoroutine(AutoScroll());
                }, MonoSingleton<TutorialManager>.instance.GachaIdxTable
                );
        } else {
            GachaPrice = MonoSingleton<GameItemManager>.instance.GachaPrice;
            RefreshList();
            StartCoroutine(AutoScroll());
        }
        
    }

    void RefreshList() {
        var it = GachaPrice.GetEnumerator();
        // Example: with 5 pooled items and 3 offers passing the filter, the first 3 are
        // initialised again and items 3 and 4 are hidden; with 7 offers, 2 new items are created.
        int length = cachedList.Count;
        int count = 0;

        while(it.MoveNext()) {
            if(it.Current.Value == null)
                continue;

            var row = it.Current.Value;
            int itemCount = row.Count;
            for(int ix = 0; ix < itemCount; ix++) {
                if(!IsCreatePossiable(row, ix))
                    continue;

                count++;
                if(count <= length) {
                    cachedList[count - 1].Init(row[ix], PurchaseComplete);
                } else {
                    var item = GachaListItem.Create(grid.transform, row[ix], "GachaListItem", PurchaseComplete);
                    cachedList.Add(item);
                }
            }
        }

        if(count < length) {
            for(int ix = count; ix < length; ix++) {
                cachedList[ix].gameObject.SetActive(false);
            }
        }

        grid.Reposition();
    }

    void PurchaseComplete() {
        RefreshList();
    }

    IEnumerator AutoScroll() {
        // Waits one frame so the grid reposition from RefreshList has been applied before
        // scrolling.
        yield return null;

        if(_scrollDatumPoint == null) {
            _scrollDatumPoint = scrollView.transform.localPosition;
        }

        if(scrollView != null && cachedList.Count > 0) {
            scrollView.NaturalHorizontalMove(cachedList[0].transform);
        }
    }

    bool IsCreatePossiable(List<GachaPriceItem> items, int idx) {
        if(items == null || items[idx] == null)
            return false;

        // During a tutorial, offers that are both hidden and disabled are forced into the list,
        // skipping all other checks.
        if(MonoSingleton<TutorialManager>.available
            && MonoSingleton<TutorialManager>.instance.isTutorial
            && !items[idx].isShow
            && !items[idx].isEnable)
            return true;

        if(!items[idx].isShow)
            return false;

        if(items[idx].PriceAmount == 0)
            return false;

        if(items[idx].SalesCount == 0)
            return false;

        if(!items[idx].isEnable)
            return false;

        // Offers that have an entry in the manager's RandomGachaPrice are never listed here.
        if(MonoSingleton<GameItemManager>.instance.RandomGachaPrice.ContainsKey(items[idx].GachaIdx))
            return false;

        // 기간 한정 할인 아이템 체크
        DateTime discountTime = items[idx].GetGachaDiscountExpireDate();
        // While this offer's discount is active, a twin in the same row with equal sales and bonus
        // counts decides visibility: a non-discount offer is hidden in favour of its discounted
        // twin.
        if(discountTime > CommonUtil.UTCNow) {
            for(int ix = 0; ix < items.Count; ix++) {
                // 자기 자신은 제외
                if(ix == idx)
                    continue;

                // 일반 가챠에서 출력되서는 안되는 이벤트 가챠입니다
                if(items[ix].BonusSalesCount == items[idx].BonusSalesCount && items[ix].SalesCount == items[idx].SalesCount) {
                    if(!items[idx].IsDiscountSales)
                        return false;
                    break;
                }
            }
        }

        // Discount offers drop out once their discount has expired.
        if(items[idx].IsDiscountSales && discountTime < CommonUtil.UTCNow)
            return false;

        return true;
    }

    public override void OnLeavePanel() {
        StopDiscountCoroutine();
    }

    public override void OnClose() {
    }

    #region time update
    /// <summary>
    /// Clears the field after stopping, so a later call does nothing.
    /// </summary>
    void StopDiscountCoroutine() {
        if(UpdateCoroutine != null) {
            StopCoroutine(UpdateCoroutine);
            UpdateCoroutine = null;
        }
    }
    #endregion // time update
}

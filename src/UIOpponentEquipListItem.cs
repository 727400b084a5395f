/*
 * List slot for an opponent's equipped VIP item. Init stores the item, its data and the click
 * callback and fills the slot view, and a click passes both the item and its data to the callback.
 */
using UnityEngine;
using Marlboro.Vip;

public class UIOpponentEquipListItem : MonoBehaviour
{
    public delegate void OnItemClick(VipInfo item, VipData itemData);
    #region ui
    [SerializeField]
    private UIGloveSlotData slotData;
    #endregion
    #region field
    private VipData itemData;
    private VipInfo item;
    private OnItemClick onClick;
    #endregion
    public void Init(VipData vipData, VipInfo item, OnItemClick OnClick, bool isLevel = true)
    {
        itemData = vipData;
        this.item = item;
        this.onClick = OnClick;
        if (null == slotData)
            return;

        slotData.Init(itemData, item, true, isLevel);
    }

    public void OnSlotClick()
    {
        // Clicks do nothing until a callback and item data are set; the item itself may be null.
        if (null == onClick || null == itemData)
        {
            return;
        }

        onClick(item, itemData);
    }
}

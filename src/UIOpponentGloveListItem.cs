/*
 * List slot for an opponent's glove. Init stores the gear, its data and the click callback before
 * checking for a slot view, so clicks still work even when no slot view is assigned.
 */
using UnityEngine;
using Marlboro.GameItem;
public class UIOpponentGloveListItem : MonoBehaviour
{
    // types
    public delegate void OnGloveClick(GearItem item, GearItemData itemData);

    #region UI
    [SerializeField]
    private UIGloveSlotData _slotData;
    #endregion

    #region field
    private GearItemData _itemData;
    private GearItem _item;
    private OnGloveClick _onClick;
    #endregion
    public void Init(GearItemData itemData, GearItem item, OnGloveClick OnClick, bool isLevel = true)
    {
        _itemData = itemData;
        _item = item;
        _onClick = OnClick;
        if (null == _slotData)
            return;

        _slotData.Init(_itemData, _item, true, isLevel);
    }

    public void OnGloveSlotClick()
    {
        // Passes the click on only when both the callback and the gear data are set.
        if (null == _onClick || null == _itemData)
        {
            return;
        }

        _onClick(_item, _itemData);
    }
}

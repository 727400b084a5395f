/*
 * Fills one offer slot with a localized name and description, an image, and a price from ShopTable
 * for the product.
 */
using UnityEngine;
using Champion.UI;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Rewards;
using Marlboro.GameItem;
using Marlboro.Shop;

public class UICRMSlot : MonoBehaviour
{
    [SerializeField]
    UILabelHelper itemName;
    [SerializeField]
    UILabelHelper itemDesc;
    [SerializeField]
    UITexture itemTexture;
    [SerializeField]
    UILabelHelper itemPrice;
    [SerializeField]
    UIPriceItem priceItem;
    
    public int packageID { get; private set; }

    /// <summary>
    /// Looks up the shop entry for productID, shows its amount both in the price label and in
    /// priceItem, and stores the option's PackageID for callers.
    /// </summary>
    public void SetSlot(int productID, SelectCRMOptionData data)
    {
        ShopData shopData = ShopTable.Instance.Get(productID);

        itemName.DoRefresh(StringTable.Instance.GetItem(data.Name));
        itemDesc.DoRefresh(StringTable.Instance.GetItem(data.Desc));
        itemPrice.DoRefresh(shopData.priceAmount);
        itemTexture.SetTexture(data.Image);
        priceItem.SetPrice(shopData.priceType, shopData.priceAmount);
        packageID = data.PackageID;
    }

    /// <summary>
    /// Takes the product ID from data and sets only the name, description, price item and texture;
    /// itemPrice and packageID keep their earlier values.
    /// </summary>
    public void SetSlot(CRMProductData data)
    {
        ShopData shopData = ShopTable.Instance.Get(data.productID);
        itemName.DoRefresh(StringTable.Instance.GetItem(data.Name));
        itemDesc.DoRefresh(StringTable.Instance.GetItem(data.CRMDesc));
        priceItem.SetPrice(shopData.priceType, shopData.priceAmount);
        itemTexture.SetTexture(data.Image);
    }
}

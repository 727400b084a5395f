using Evdebex.Skill;
using Marlboro.GameItem;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// The spend-confirmation popup ("CommonReaffirmedPopup"): what is asked (ReaffirmedType: getting up at once from a
/// knock-down with cash, a clan drink, recharging ranker match points), what it costs (COST of ResourceType, or the
/// price of the shop product PRODUCT_ID), how many of the match's uses are spent (CURRENT_VALUE of MAX_VALUE, where
/// given); OK spends (ON_OK), Cancel goes back (ON_CANCEL).
/// </summary>
public class UICommonReaffirmedPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _title;
	[SerializeField]
	private UILabel _contents;
	[SerializeField]
	private UILabel _cost;
	[SerializeField]
	private UISprite _resourceIcon;
	[SerializeField]
	private UILabel _count;

	public override void OnCreate(Intent it)
	{
		eReaffirmedType type = it.GetValue<eReaffirmedType>("ReaffirmedType");
		eResourceType resource = it.GetValue<eResourceType>("ResourceType");
		int cost = it.Contains("COST") ? it.GetValue<int>("COST") : 0;
		if (!it.Contains("COST") && it.Contains("PRODUCT_ID"))
		{
			ShopItemData product = global::BaseTable<int, ShopItemData, ShopItemContainer, ShopItemTable>.Instance.Get(it.GetValue<int>("PRODUCT_ID"));
			cost = product != null ? product.priceAmount : 0;
		}

		if (_title != null)
		{
			_title.text = StringTable.Instance.GetItem("Popup_Reaffirmed_Title_" + type);
		}
		if (_contents != null)
		{
			_contents.text = StringTable.Instance.Format("Popup_Reaffirmed_Desc_" + type, cost.ToString("n0"));
		}
		if (_cost != null)
		{
			_cost.text = cost.ToString("n0");
		}
		if (_resourceIcon != null)
		{
			_resourceIcon.spriteName = "icon_" + resource.ToString().ToLowerInvariant();
		}
		if (_count != null)
		{
			_count.gameObject.SetActive(it.Contains("MAX_VALUE"));
			if (it.Contains("MAX_VALUE"))
			{
				_count.text = StringTable.Instance.Format("Popup_Reaffirmed_Count", it.GetValue<int>("CURRENT_VALUE"), it.GetValue<int>("MAX_VALUE"));
			}
		}

		SetOnOK(it);
		SetOnCancel(it);
	}

	public override void OnClose()
	{
	}
}

using System;
using Marlboro.Common;
using Marlboro.StringTable;

// Checks that the player can pay (or store) before an action runs, and shows the matching shortage popup when not.
public static class ResourceShortage
{
	// Hard currency (cash): runs onEnough when the cash covers price; otherwise the cash shortage popup shows.
	public static void CheckHardCurrency(long price, Action onEnough)
	{
		if (UIPopupShortcut.CheckMoney(price, true))
		{
			if (onEnough != null)
			{
				onEnough();
			}
		}
	}

	// Soft currency (gold): runs onGold when the gold covers price. Otherwise the player is offered the price in gold
	// for the cash it takes (GameItemManager's currency exchange), and may say no; bought (SendExchangeBuyItem: the cash
	// shortage popup when the cash falls short), the check runs again and the gold pays (onGold). onCash, the price
	// paid in cash by the action itself, is not offered.
	public static void CheckSoftCurrency(long price, Action onGold, Action onCash)
	{
		if (UIPopupShortcut.CheckMoney(price, false, false, true))
		{
			if (onGold != null)
			{
				onGold();
			}
			return;
		}

		GameItemManager items = MonoSingleton<GameItemManager>.instance;
		items.SetCurrencyExchange((int)price, () => CheckSoftCurrency(price, onGold, onCash));
		long cash = CommonLogicFunc.GetCurrencyExchangeDiaCost(price);
		UIPopupUtil.ShowCommonCostPopup(StringTable.Instance.GetItem("Popup_GoldWant_Title"),
			StringTable.Instance.Format("Popup_GoldExchange_Desc", price.ToString("n0"), cash.ToString("n0")),
			cash.ToString("n0"), "C", StringTable.Instance.GetItem("Popup_GoldExchange_Buy"), items.SendExchangeBuyItem, false, null);
	}

	// Gear inventory: runs onRoom when count more gears fit; otherwise the inventory expansion popup shows.
	// A count of 0 stores no gear and always passes.
	public static void CheckInventory(int count, Action onRoom)
	{
		if (count <= 0 || UIPopupShortcut.CheckGearInventory(count))
		{
			if (onRoom != null)
			{
				onRoom();
			}
		}
	}
}

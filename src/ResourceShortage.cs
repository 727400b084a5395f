using System;
using Marlboro.Common;

/// <summary>
/// The check before an action that spends what the player has: when it is enough the action runs; when
/// it is short the player is told, and for gold offered to pay in cash instead.
/// </summary>
public static class ResourceShortage
{
	/// <summary>
	/// Cash: enough runs onEnough; short opens the shortage popup that leads to the cash shop.
	/// </summary>
	public static void CheckHardCurrency(long price, Action onEnough)
	{
		if (UIPopupShortcut.CheckMoney(price, true) && onEnough != null)
		{
			onEnough();
		}
	}

	/// <summary>
	/// Gold: enough runs payWithGold. Short, the player is asked whether to pay in cash instead (the
	/// price at the exchange rate); on yes payWithCash runs when the cash covers it, else the cash
	/// shortage popup opens.
	/// </summary>
	public static void CheckSoftCurrency(long price, Action payWithGold, Action payWithCash)
	{
		if (UIPopupShortcut.CheckMoney(price, false, false, true))
		{
			if (payWithGold != null)
			{
				payWithGold();
			}
			return;
		}

		long cashPrice = CommonLogicFunc.GetCurrencyExchangeDiaCost(price);
		UIPopupShortcut.ShowNotEnoughResource(false, () =>
		{
			if (UIPopupShortcut.CheckMoney(cashPrice, true) && payWithCash != null)
			{
				payWithCash();
			}
		});
	}

	/// <summary>
	/// The glove inventory: room for the gloves about to arrive runs onEnough; full, the inventory
	/// popup opens.
	/// </summary>
	public static void CheckInventory(int added, Action onEnough)
	{
		if (UIPopupShortcut.CheckGearInventory(added) && onEnough != null)
		{
			onEnough();
		}
	}
}

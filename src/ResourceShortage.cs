using System;
using Marlboro.Common;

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

	// Soft currency (gold): runs onGold when the gold covers price. Otherwise the player is offered to pay with
	// cash instead; on yes, onCash runs if the cash covers the gold's exchange cost (else the cash shortage popup).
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

		UIPopupShortcut.ShowNotEnoughResource(false, delegate()
		{
			if (UIPopupShortcut.CheckMoney(CommonLogicFunc.GetCurrencyExchangeDiaCost(price), true) && onCash != null)
			{
				onCash();
			}
		});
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

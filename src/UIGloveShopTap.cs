using System;
using System.Collections.Generic;
using Marlboro.GameItem;
using Marlboro.UserData;
using UnityEngine;

/// <summary>
/// The glove shop screen ("GloveShopTabPanel", ShopMode): tabs over the player's gloves (GEAR),
/// the glove book and the glove boxes to buy (UIInAppGacha); the tab last chosen is remembered (lastTab) so that the
/// screen opens on it again, and ShopMode shows the boxer on every tab but the boxes. The glove
/// detail view (UIGloveManageView) asks it to equip the glove shown as the main glove, to take a
/// sub-glove off its slot, to drop a started equip, and to sell the gloves picked.
/// </summary>
public class UIGloveShopTap : UITabPanelActivity
{
	/// <summary>
	/// The tabs, by index.
	/// </summary>
	public static class Tap
	{
		public const int GEAR = 0;
	}

	/// <summary>
	/// The orders of the glove lists (by grade; a main option's gloves first).
	/// </summary>
	public enum eSortOrder
	{
		GRADE_DESC,
		GLOVE_MEGAPUNCH,
		GLOVE_JAB,
		GLOVE_HOOK,
		GLOVE_UPPERCUT,
		GLOVE_HP,
	}

	public static int lastTab = Tap.GEAR;

	/// <summary>
	/// The glove whose equip was started and not sent yet (null for none).
	/// </summary>
	private GearItem equipping;

	public override void OnEnter()
	{
		base.OnEnter();
		equipping = null;
		int tab = Mathf.Clamp(lastTab, 0, Mathf.Max(0, tabCount - 1));
		// A tab the view holds no panel for opens the first tab that has one.
		SetTab(tabCount > 0 && _tabs[tab].TabPanel == null ? Mathf.Max(0, Array.FindIndex(_tabs, t => t.TabPanel != null)) : tab);
	}

	public override void SetTab(int index, Intent it = null)
	{
		base.SetTab(index, it);
		if (GetCurTabIdx() == index)
		{
			lastTab = index;
			if (MonoSingleton<GameModeManager>.available && MonoSingleton<GameModeManager>.instance.curGameMode != null)
			{
				// ShopMode shows or hides the boxer by the tab.
				MonoSingleton<GameModeManager>.instance.curGameMode.Initialization();
			}
		}
	}

	/// <summary>
	/// A tab button (UITabButton) sends itself: its tabID is the tab's index.
	/// </summary>
	public void OnClickTab(GameObject button)
	{
		SetTab(button.GetComponent<UITabButton>().tabID);
	}

	/// <summary>
	/// Sent by UIPanelManager.ShowGloveShopPanel while the screen is shown.
	/// </summary>
	public void Select(int tab)
	{
		SetTab(tab);
	}

	public override void Refresh()
	{
		base.Refresh();
		TabMenu tab = currentTab;
		if (tab != null && tab.TabPanel != null)
		{
			tab.TabPanel.OnRefresh();
		}
		BroadcastMessage("OnRefresh", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Makes the glove the main glove.
	/// </summary>
	public void EquipGlove(GearItem glove)
	{
		if (glove == null)
		{
			return;
		}
		GameItemManager items = MonoSingleton<GameItemManager>.instance;
		if (items.IsMainGlove(glove))
		{
			return;
		}

		equipping = glove;
		items.RequestEquipGearSlot((byte)GameItemManager.GloveMainSlotIndex, glove.sn, (result, changedSlot) =>
		{
			// A cancelled equip keeps the screen as the player left it.
			bool cancelled = equipping != glove;
			equipping = null;
			if (cancelled)
			{
				return;
			}
			if (!result.isSuccess)
			{
				if (result.errorCode == 45004)
				{
					items.CheckGloveCost(glove.sn, (byte)GameItemManager.GloveMainSlotIndex);
				}
				else
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
				}
				return;
			}
			Refresh();
		});
	}

	/// <summary>
	/// Takes a sub-glove off its slot (the main glove stays).
	/// </summary>
	public void UnEquipGlove(GearItem glove)
	{
		if (glove == null)
		{
			return;
		}
		GameItemManager items = MonoSingleton<GameItemManager>.instance;
		if (items.IsMainGlove(glove))
		{
			return;
		}
		GearSlotItem slot = items.GetGearSlotItemFromSn(glove.sn);
		if (slot == null)
		{
			return;
		}
		items.RequestReleaseGloveSlot(slot.SlotIdx, (result, changedSlot) =>
		{
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			Refresh();
		});
	}

	/// <summary>
	/// Drops an equip that was started and not answered yet.
	/// </summary>
	public void EquipCancel()
	{
		equipping = null;
	}

	/// <summary>
	/// Sells the gloves picked (UIGloveManagePanel.GloveSellList, emptied after): onSold runs once
	/// the server has taken them, onCancel when there is nothing to sell or the sale failed.
	/// </summary>
	public void OnGloveSell(Action onSold, Action onCancel)
	{
		List<long> sns = new List<long>();
		foreach (GearItem glove in UIGloveManagePanel.GloveSellList)
		{
			if (glove != null)
			{
				sns.Add(glove.sn);
			}
		}
		if (sns.Count == 0)
		{
			if (onCancel != null)
			{
				onCancel();
			}
			return;
		}

		MonoSingleton<GameItemManager>.instance.RequestGearSell(sns, result =>
		{
			UIGloveManagePanel.GloveSellList.Clear();
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				if (onCancel != null)
				{
					onCancel();
				}
				return;
			}
			if (onSold != null)
			{
				onSold();
			}
			Refresh();
		});
	}
}

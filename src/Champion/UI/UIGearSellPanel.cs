/*
 * Sell and dismantle picks live in static state on UIGearManagePanel, which this panel and its
 * list child share. ShowTab resets that state and re-enters the list in the chosen mode. The list
 * then reports totals and counts back through the OnChange and Set methods. The sell and dismantle
 * buttons turn the picks into serial numbers for one server request and, on success, rebuild the
 * same tab.
 */
using System.Collections.Generic;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.UserData;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The gear sell screen (GearSellMode), with two tabs over the gear list (the
	/// UIGearManagePanel child, entered with SELL_PANEL): selling for gold and dismantling for
	/// O-coins. The list tells the totals of what is picked (OnChangeSellCost,
	/// OnChangeDecompositionCost) and how many gears it shows; the sell and dismantle buttons send
	/// the picks to the server and show the list again.
	/// </summary>
	public class UIGearSellPanel : UIPanelActivity
	{
		[SerializeField]
		private UIGearManagePanel _scrollGearPanel;

		[SerializeField]
		private UILabel _sellCostLabel;

		[SerializeField]
		private UILabel _decompositionCostLabel;

		[SerializeField]
		private UILabel _sellCountLabel;

		[SerializeField]
		private UILabel _dismantleCountLabel;

		[SerializeField]
		private UIButton _sellButton;

		[SerializeField]
		private UIButton _dismantleButton;

		[SerializeField]
		private GameObject _notGearNotice;

		/// <summary>
		/// The order the gear list is sorted in.
		/// </summary>
		public eSortOrder currentSortOrder = eSortOrder.GLOVE_ALL;

		public override void OnEnter()
		{
			base.OnEnter();
			// Entering always opens the sell tab, with nothing picked.
			ShowTab(false);
		}

		public void OnClickSellTab()
		{
			ShowTab(false);
		}

		public void OnClickDismantleTab()
		{
			ShowTab(true);
		}

		private void ShowTab(bool dismantle)
		{
			// Both pick lists are cleared on every tab switch, so picks from one tab never count
			// toward the other's request.
			UIGearManagePanel.InitSellCost();
			UIGearManagePanel.InitDecompositionCoast();

			if (_sellButton != null)
			{
				_sellButton.gameObject.SetActive(!dismantle);
			}
			if (_dismantleButton != null)
			{
				_dismantleButton.gameObject.SetActive(dismantle);
			}

			Intent intent = new Intent();
			intent["SELL_PANEL"] = true;
			intent["ROOT_PANEL"] = this;
			// The list reads this flag to pick its mode; ROOT_PANEL lets it call back into this
			// panel.
			intent["DECOMPOSITION_STATE"] = dismantle;
			if (_scrollGearPanel != null)
			{
				_scrollGearPanel.OnEnterPanel(intent);
			}
		}

		public void OnChangeSellCost(long gold)
		{
			if (_sellCostLabel != null)
			{
				_sellCostLabel.text = gold.ToString("n0");
			}
			if (_sellButton != null)
			{
				// The button is live only while something is picked; a total of 12500 reads
				// "12,500" under n0 formatting.
				_sellButton.isEnabled = UIGearManagePanel.GearSellList.Count > 0;
			}
		}

		public void OnChangeDecompositionCost(long ocoin)
		{
			if (_decompositionCostLabel != null)
			{
				_decompositionCostLabel.text = ocoin.ToString("n0");
			}
			if (_dismantleButton != null)
			{
				_dismantleButton.isEnabled = UIGearManagePanel.GearDecompositionList.Count > 0;
			}
		}

		public void SetSellGearListCount(int count)
		{
			if (_sellCountLabel != null)
			{
				_sellCountLabel.text = count.ToString();
			}
			// Both tabs share one empty notice, so whichever count arrives last decides whether it
			// shows.
			ShowEmpty(count);
		}

		public void SetDismantleGearListCount(int count)
		{
			if (_dismantleCountLabel != null)
			{
				_dismantleCountLabel.text = count.ToString();
			}
			ShowEmpty(count);
		}

		private void ShowEmpty(int count)
		{
			if (_notGearNotice != null)
			{
				_notGearNotice.SetActive(count == 0);
			}
		}

		public void OnClickSell()
		{
			List<long> sns = Serials(UIGearManagePanel.GearSellList);
			// An empty pick list, or one holding only nulls, sends no request.
			if (sns.Count == 0)
			{
				return;
			}
			MonoSingleton<GameItemManager>.instance.RequestGearSell(sns, result =>
			{
				if (!result.isSuccess)
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
					return;
				}
				// On failure the picks stay for a retry; on success ShowTab clears them and
				// reloads the list without the sold gear.
				ShowTab(false);
			});
		}

		public void OnClickDismantle()
		{
			List<long> sns = Serials(UIGearManagePanel.GearDecompositionList);
			if (sns.Count == 0)
			{
				return;
			}
			MonoSingleton<GameItemManager>.instance.RequestGearDecomposition(sns, result =>
			{
				if (!result.isSuccess)
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
					return;
				}
				ShowTab(true);
			});
		}

		/// <summary>
		/// Keeps the picks' order and any repeats, skipping only null entries.
		/// </summary>
		private static List<long> Serials(IList<GearItem> gears)
		{
			List<long> sns = new List<long>();
			foreach (GearItem gear in gears)
			{
				if (gear != null)
				{
					sns.Add(gear.sn);
				}
			}
			return sns;
		}

		public override void OnExit()
		{
			base.OnExit();
			// The pick lists are static and outlive this panel, so they are reset on leaving.
			UIGearManagePanel.InitSellCost();
			UIGearManagePanel.InitDecompositionCoast();
		}
	}
}

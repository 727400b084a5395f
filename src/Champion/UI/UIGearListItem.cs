using System;
using Marlboro.GameItem;
using Marlboro.StringTable;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// A gear of a gear list (or a single gear shown the list's way): its icon, rarity frame and
	/// level, a selection mark, and what a tap does. init shows the player's gear: a tap calls the
	/// action given, or when only clickable it sends OnListItemClick(GameObject) to the parent;
	/// init(GearItemData) shows a table gear. A list row may also be the slot that buys more
	/// inventory (initForInventoryExpansion) or an empty slot (initForDummySlot).
	/// </summary>
	public class UIGearListItem : MonoBehaviour
	{
		[SerializeField]
		private UITexture icon;

		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UILabel levelLabel;

		[SerializeField]
		private UIWidgetStyleController rarityStyle;

		[SerializeField]
		private GameObject selectMark;

		[SerializeField]
		private GameObject infoRoot;

		[SerializeField]
		private GameObject expansionRoot;

		[SerializeField]
		private UILabel expansionPriceLabel;

		private GameObject parent;

		private bool clickable;

		private Action<UIGearListItem> onClick;

		/// <summary>
		/// The player's gear shown (null for a table gear or a special slot).
		/// </summary>
		public GearItem Item { get; private set; }

		public GearItemData ItemData { get; private set; }

		/// <summary>
		/// Shows the player's gear at the scale given; showInfo shows its level.
		/// </summary>
		public void init(GearItem gear, GameObject parentObject, bool isClickable, decimal scale = 1m, bool showInfo = true)
		{
			parent = parentObject;
			clickable = isClickable;
			onClick = null;
			Show(gear, gear != null ? GameItemTable.Instance.GetItemData(gear.id) as GearItemData : null, scale, showInfo);
		}

		public void init(GearItem gear, GameObject parentObject, Action<UIGearListItem> action, decimal scale = 1m)
		{
			parent = parentObject;
			clickable = action != null;
			onClick = action;
			Show(gear, gear != null ? GameItemTable.Instance.GetItemData(gear.id) as GearItemData : null, scale, true);
		}

		/// <summary>
		/// Shows a gear of the table (not owned): no level, no tap.
		/// </summary>
		public void init(GearItemData data)
		{
			parent = null;
			clickable = false;
			onClick = null;
			Show(null, data, 1m, false);
		}

		/// <summary>
		/// The slot that buys more gear inventory at price; a tap calls action.
		/// </summary>
		public void initForInventoryExpansion(long price, Action<UIGearListItem> action)
		{
			Item = null;
			ItemData = null;
			clickable = action != null;
			onClick = action;
			SetRoots(false, true);
			if (expansionPriceLabel != null)
			{
				expansionPriceLabel.text = price.ToString("n0");
			}
			SetSelectMark(false);
		}

		/// <summary>
		/// An empty slot: nothing shown, no tap.
		/// </summary>
		public void initForDummySlot()
		{
			Item = null;
			ItemData = null;
			clickable = false;
			onClick = null;
			SetRoots(false, false);
			SetSelectMark(false);
		}

		public void SetSelectMark(bool select)
		{
			if (selectMark != null)
			{
				selectMark.SetActive(select);
			}
		}

		/// <summary>
		/// Lets a drag on the item scroll the recycling list it is in.
		/// </summary>
		public void SetDragScrollView()
		{
			if (GetComponent<UIRecyclingDragScrollView>() == null)
			{
				gameObject.AddComponent<UIRecyclingDragScrollView>();
			}
		}

		private void Show(GearItem gear, GearItemData data, decimal scale, bool showInfo)
		{
			Item = gear;
			ItemData = data;
			SetRoots(data != null, false);
			transform.localScale = Vector3.one * (float)scale;

			if (icon != null && data != null)
			{
				icon.Set(data);
			}
			if (rarityStyle != null)
			{
				rarityStyle.Select(data != null ? EnumUtil<Rarity>.Instance.GetEnumString((Rarity)data.rarity) : rarityStyle.DefaultStyleName);
			}
			if (nameLabel != null)
			{
				nameLabel.text = data != null ? StringTable.Instance.GetItem(data.nameID) : string.Empty;
			}
			if (levelLabel != null)
			{
				bool level = showInfo && gear != null;
				levelLabel.gameObject.SetActive(level);
				if (level)
				{
					levelLabel.text = StringTable.Instance.GetGloveLevelName(gear, gear.level);
				}
			}
		}

		private void SetRoots(bool info, bool expansion)
		{
			if (infoRoot != null)
			{
				infoRoot.SetActive(info);
			}
			if (expansionRoot != null)
			{
				expansionRoot.SetActive(expansion);
			}
		}

		void OnClick()
		{
			if (!clickable)
			{
				return;
			}
			if (onClick != null)
			{
				onClick(this);
				return;
			}
			if (parent != null)
			{
				parent.SendMessage("OnListItemClick", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

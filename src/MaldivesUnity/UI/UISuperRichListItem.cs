using System;
using Marlboro.StringTable;
using Marlboro.SuperRich;
using UnityEngine;

namespace MaldivesUnity.UI
{
	/// <summary>
	/// A house, vehicle or staff of the super-rich screen's list: its picture and name, whether the
	/// player owns it and uses it, the selection frame, and a tap that shows it in the screen.
	/// </summary>
	public class UISuperRichListItem : MonoBehaviour
	{
		[SerializeField]
		private UITexture image;

		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private GameObject ownMark;

		[SerializeField]
		private GameObject equipMark;

		[SerializeField]
		private GameObject selectMark;

		/// <summary>
		/// The item of the table the row shows.
		/// </summary>
		public SuperRichData _itemData;

		private Action<UISuperRichListItem> onClick;

		public void init(SuperRichData data, bool equiped, bool own, Action<UISuperRichListItem> onItemClick)
		{
			_itemData = data;
			onClick = onItemClick;
			// The row is named for the item it shows (rows are reused as the list scrolls).
			if (data != null)
			{
				gameObject.name = "SuperRich_" + data.Id;
			}
			if (image != null && data != null)
			{
				image.mainTexture = data.GetResourceImage();
			}
			if (nameLabel != null)
			{
				nameLabel.text = data != null ? StringTable.Instance.GetItem(data.Name) : string.Empty;
			}
			if (ownMark != null)
			{
				ownMark.SetActive(own);
			}
			if (equipMark != null)
			{
				equipMark.SetActive(equiped);
			}
		}

		public void Select(bool select)
		{
			if (selectMark != null)
			{
				selectMark.SetActive(select);
			}
		}

		/// <summary>
		/// Lets a drag on the row scroll the recycling list it is in.
		/// </summary>
		public void SetDragScrollView()
		{
			if (GetComponent<UIRecyclingDragScrollView>() == null)
			{
				gameObject.AddComponent<UIRecyclingDragScrollView>();
			}
		}

		void OnClick()
		{
			if (onClick != null)
			{
				onClick(this);
			}
		}
	}
}

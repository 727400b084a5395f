using System;
using System.Collections.Generic;
using Marlboro.GameItem;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// Picks one costume of a list (the faces of the character creation): MakePickerItem makes one
	/// pick button per costume (copies of the item template, each with the costume's card), the
	/// previous and next buttons go round the list, and the costume chosen is put on the target
	/// boxer at once and reported through OnChangeCostume.
	/// </summary>
	public class UICostumePicker : MonoBehaviour
	{
		[SerializeField]
		private UIGrid grid;

		/// <summary>
		/// The pick button copied for each costume: a UICostumeItem with a collider.
		/// </summary>
		[SerializeField]
		private UICostumeItem itemTemplate;

		[SerializeField]
		private GameObject selectMark;

		public Action<CostumeItemData> OnChangeCostume;

		private Character target;

		private readonly List<int> ids = new List<int>();

		private readonly List<UICostumeItem> items = new List<UICostumeItem>();

		private int selected = -1;

		public int selectedId
		{
			get { return selected >= 0 && selected < ids.Count ? ids[selected] : 0; }
		}

		public void SetTarget(Character boxer)
		{
			target = boxer;
		}

		public void MakePickerItem(int[] costumeIds)
		{
			ids.Clear();
			if (costumeIds != null)
			{
				ids.AddRange(costumeIds);
			}
			selected = -1;

			if (itemTemplate == null)
			{
				return;
			}
			itemTemplate.gameObject.SetActive(false);
			GameObject parent = grid != null ? grid.gameObject : itemTemplate.transform.parent.gameObject;
			while (items.Count < ids.Count)
			{
				GameObject obj = NGUITools.AddChild(parent, itemTemplate.gameObject);
				UICostumeItem item = obj.GetComponent<UICostumeItem>();
				UIEventListener.Get(obj).onClick = OnClickItem;
				items.Add(item);
			}
			for (int i = 0; i < items.Count; ++i)
			{
				bool used = i < ids.Count;
				items[i].gameObject.SetActive(used);
				if (used)
				{
					items[i].Set(GameItemTable.Instance.GetItemData(ids[i]) as CostumeItemData);
				}
			}
			if (grid != null)
			{
				grid.Reposition();
			}
		}

		/// <summary>
		/// Chooses the costume of that id (put on the target and reported).
		/// </summary>
		public void SelectItem(int costumeId)
		{
			int index = ids.IndexOf(costumeId);
			if (index >= 0)
			{
				Select(index);
			}
		}

		public void OnClickNext()
		{
			if (ids.Count > 0)
			{
				Select((selected + 1) % ids.Count);
			}
		}

		public void OnClickPrev()
		{
			if (ids.Count > 0)
			{
				Select((selected - 1 + ids.Count) % ids.Count);
			}
		}

		private void OnClickItem(GameObject go)
		{
			for (int i = 0; i < items.Count && i < ids.Count; ++i)
			{
				if (items[i] != null && items[i].gameObject == go)
				{
					Select(i);
					return;
				}
			}
		}

		private void Select(int index)
		{
			selected = index;
			CostumeItemData data = GameItemTable.Instance.GetItemData(ids[index]) as CostumeItemData;

			if (selectMark != null && index < items.Count && items[index] != null)
			{
				selectMark.transform.parent = items[index].transform;
				selectMark.transform.localPosition = Vector3.zero;
				selectMark.SetActive(true);
			}

			if (target != null && data != null)
			{
				string[] parts = target.GetPartsNames();
				PartsAsset.SetPartsName(ref parts, data.costumeType, data.partsName);
				target.Equip(parts);
			}

			if (OnChangeCostume != null)
			{
				OnChangeCostume(data);
			}
		}
	}
}

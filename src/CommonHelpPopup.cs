/*
 * Shows a help popup whose title and body come from a serialized list of entries, one per help
 * type. OnCreate reads the type from the intent and picks the matching entry. InitData then
 * resolves each string ID through the string table and fills the labels.
 */
using Marlboro;
using Marlboro.StringTable;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CommonHelpPopup : UIPopupActivity
{
	[Serializable]
	public struct ContainerData
	{
		public HelpPopupType type;

		public string titleId;

		public List<string> descIds;
	}

	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _contents;

	[SerializeField]
	private UIScrollView _scrollview;

	[SerializeField]
	private List<ContainerData> _container;

	private HelpPopupType _popupType;

	private ContainerData _popupData;

	public override void OnCreate(Intent it)
	{
		// The intent must carry "TYPE" as a boxed HelpPopupType, or the unboxing cast throws.
		this._popupType = (HelpPopupType)it["TYPE"];
		this._popupData = this.GetContainerData();
		this.InitData();
	}

	public override void OnClose()
	{
	}

	private void InitData()
	{
		if (this._title != null)
		{
			this._title.text = this.GetStringTable(this._popupData.titleId);
		}
		StringBuilder stringBuilder = new StringBuilder();
		// Each description line is followed by a newline, so two IDs A and B give "A\nB\n" with a
		// trailing break.
		for (int i = 0; i < this._popupData.descIds.Count; i++)
		{
			stringBuilder.Append(this.GetStringTable(this._popupData.descIds[i]));
			stringBuilder.Append("\n");
		}
		if (this._contents != null)
		{
			this._contents.text = stringBuilder.ToString();
		}
		if (this._scrollview != null)
		{
			// The scroll view is reset after the text changes, so it lines up with the new
			// content.
			this._scrollview.ResetPosition();
		}
	}

	private ContainerData GetContainerData()
	{
		// If no entry has this type, FindIndex gives -1 and the list indexer throws
		// ArgumentOutOfRangeException. If several entries share the type, the first one wins.
		int index = this._container.FindIndex((ContainerData o) => o.type == this._popupType);
		return this._container[index];
	}

	private string GetStringTable(string stringID)
	{
		return StringTable.Instance.GetItem(stringID);
	}
}

/*
 * A profile tab of title and value rows (the stats, the play record): the rows of the parcel's list named by
 * _rowsKey, each a copy of the row template (UIGamePlayInfoItem) laid in the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIProfileInfoTabPanel : UITabActivity
{
	[SerializeField]
	private string _rowsKey;

	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private UIGamePlayInfoItem _rowTemplate;

	public override void OnEnterPanel()
	{
		foreach (Transform child in _grid.GetChildList())
		{
			Object.Destroy(child.gameObject);
		}
		List<KeyValuePair<string, string>> rows = (Parcel != null && Parcel.Contains(_rowsKey)) ? (List<KeyValuePair<string, string>>)Parcel[_rowsKey] : new List<KeyValuePair<string, string>>();
		for (int i = 0; i < rows.Count; i++)
		{
			GameObject row = NGUITools.AddChild(_grid.gameObject, _rowTemplate.gameObject);
			row.SetActive(true);
			row.GetComponent<UIGamePlayInfoItem>().SetGamePlayInfo(i, rows[i].Key, rows[i].Value);
		}
		_grid.Reposition();
	}

	public override void OnLeavePanel()
	{
	}

	public override void OnClose()
	{
	}
}

/*
 * Sets the label to the string-table entry for the given ID. _title must be assigned in the
 * inspector.
 */
using Marlboro.StringTable;
using UnityEngine;
using System.Collections.Generic;
using Marlboro.Xml;

public class TutorialTextGuideItem : MonoBehaviour {
	[SerializeField]
	private UILabel _title;

	public void SetText(string stringID)
	{
		_title.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem (stringID);
	}
}

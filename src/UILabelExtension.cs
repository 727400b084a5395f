/*
 * Extension methods that set a UILabel's text from a string-table ID, either as stored or
 * formatted with arguments.
 */
using UnityEngine;
using Marlboro;
using Marlboro.StringTable;
using Marlboro.Xml;

public static class UILabelExtension {
	public static void SetTextWithId(this UILabel label, string stringId) {
		label.text = StringTable.Instance.GetItem(stringId);
	}
	
	public static void SetTextWithId(this UILabel label, string stringId, params object[] objs) {
		label.text = StringTable.Instance.Format(stringId, objs);
	}
}

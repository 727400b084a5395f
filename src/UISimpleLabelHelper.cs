/*
 * Sets a single UILabel's text from a string-table ID. The text can optionally be inserted into a
 * format string looked up by StringColorId.
 */
using UnityEngine;
using Marlboro;
using Marlboro.StringTable;
using Marlboro.Xml;

public class UISimpleLabelHelper : MonoBehaviour
{
	public string StringColorId;
	
	public string StringId;

	private UILabel _label;

	string _text;
	
	void Start()
	{
		if(_label == null) {
			_label = GetComponent<UILabel>();
		}
		
		DoRefresh();
	}
	
	public void DoRefresh()
	{
		if(StringTable.Instance == null) {
			return;
		}
		
		string str = string.Empty;
		
		if(!string.IsNullOrEmpty(StringColorId))
		{
			string strColor = StringTable.Instance.GetItem(StringColorId);
			// The entry looked up by StringColorId is a format string, and the StringId text fills
			// its first placeholder.
			str = string.Format(strColor, StringTable.Instance.GetItem(StringId));
			
		}
		else
		{
			str = StringTable.Instance.GetItem(StringId);
		}
		
		updateText(str);
	}
	
	void updateText(string text)
	{
		if(_label == null) {
			return;
		}
		
		_label.text = text;
	}
	
	public string Text {
		get {
			// _label is assigned in Start, so reading Text before then fails.
			return _label.text;
		}
		set {
			updateText(value);
		}
	}
}

/*
 * Drives every child UILabel from one text source, either a string-table ID or text set directly.
 * Awake caches the labels. Start first pushes the stored text and then, unless manual text was
 * set, refreshes it from StringId. UpdateText writes the text to each label. When _CheckEncoding
 * is on, labels without encoding support get a copy with the bracketed tags removed.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Marlboro;
using Marlboro.StringTable;
using Marlboro.Xml;

public class UILabelHelper : MonoBehaviour, CustomInspectorHelper
{
	/// <summary>
	/// Matches a bracketed word or a lone hyphen, such as [b] or [-]. Removing these matches from
	/// "[b]Hi[-]" leaves "Hi".
	/// </summary>
	public static readonly string EncodingPattern = @"\[(\w+?|-)\]";
	
	public static Regex EncodingRegex = new Regex(EncodingPattern);
	
	public string StringId;
	
	public bool _CheckEncoding = false;
	
	protected UILabel[] _labels;
	
	protected bool _isManualText = false;
	
	protected string _printTexts = string.Empty;
	
	void Start()
	{
		UpdateText(_printTexts);
		
		if(_isManualText == false) {
			DoRefresh();
		}
	}
	
	void Awake()
	{
		_labels = GetComponentsInChildren<UILabel>();
	}
	
	public void Show(bool show) {
		if(_labels == null) {
			return;
		}
		
		foreach(UILabel label in _labels) {
			label.enabled = show;
		}
	}
	
	public void SetTextWithId(string stringId) {
		this.StringId = stringId;
		
		DoRefresh();
	}
	
	public void SetTextWithId(string stringId, params object[] objs) {
		this.StringId = stringId;
		
		DoRefresh(objs);
	}
	
	public virtual void DoRefresh()
	{
		if(StringTable.Instance == null) {
			return;
		}
		
		bool hasString = false == string.IsNullOrEmpty(StringId);
		if(hasString)
		{
			string str = StringTable.Instance.GetItem(StringId);
			
			UpdateText(str);
		}
	}
	
	public virtual void DoRefresh(params object[] objs)
	{
		string localized = string.Empty;
		try
		{
			bool hasString = (false == string.IsNullOrEmpty(StringId));
			
			if(hasString) {
				localized = StringTable.Instance.Format(StringId, objs);
			} else {
				// With no ID, a single string argument is used as the text, and any other
				// arguments give an empty string.
				bool isSingleString = (objs.Length == 1 && objs[0] is string);
				
				if(isSingleString) {
					localized = objs[0] as string;
				}
			}
			
			UpdateText(localized);
			
			// Marks the text as manual so that Start does not overwrite it with the StringId text.
			_isManualText = true;
		}
		catch(System.Exception e) {
			Debug.LogException(e, this);
		}
	}
	
	public virtual string Text {
		get {
			return _printTexts;
		}
		set {
			UpdateText(value);
			
			_isManualText = true;
		}
	}
	
	protected void UpdateText(string str)
	{
		string replaced = null;
		
		_printTexts = str;
		
		if(_labels == null) {
			return;
		}
		
		for(int i=0; i<_labels.Length; ++i)
		{
			UILabel label = _labels[i];
			
			if(_CheckEncoding) {
				if(label.supportEncoding == false)
				{
					// The stripped text is computed once per call and shared by every label that
					// lacks encoding support.
					if(string.IsNullOrEmpty(replaced))
					{
						if(IsContainEncoding(str)) {
							replaced = ReplaceEncodings(str);
						} else {
							replaced = str;
						}
					}
					
					label.text = replaced;
				}
				else
				{
					label.text = str;
				}
			} else {
				label.text = str;
			}
			
			label.MarkAsChanged();
		}
	}
	
	protected bool IsContainEncoding(string str) {
		return EncodingRegex.IsMatch(str);
	}
	
	protected string ReplaceEncodings(string str) {
		return EncodingRegex.Replace(str, string.Empty);
	}
}

/*
 * Filters the characters typed into a UIInput by a FilterType, either on every keystroke or once
 * on submit. Start wires one mode. Always installs CustomValidate as the input's validator, while
 * Submit inserts OnSubmit at the front of the submit handlers so filtering happens before the
 * others run. Rejected characters are dropped and may raise an Android alert, whose strings are
 * fetched from the string table and cached.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

#pragma warning disable 612

[RequireComponent(typeof(UIInput))]
public class UIInputFilter	: MonoBehaviour
{
	public enum CheckType
	{
		Always,
		Submit,
	}
	
	[SerializeField]
	private FilterType _filterType;
	
	[SerializeField]
	private CheckType checkType = CheckType.Submit;
	
	[SerializeField]
	private bool showAlert = true;
	
	string alertTitle;
	string alertMessage;
	string alertButton;
	
	float lastAlertTime;
	
	private UIInput input;
	
	private void Start()
	{
		input = GetComponent<UIInput>();
		
		if(input == null) {
			return;
		}
		
		switch(checkType)
		{
			case CheckType.Always:
				input.onValidate = CustomValidate;
				break;
			case CheckType.Submit:
				input.onSubmit.Insert(0, new EventDelegate(this, "OnSubmit"));
				break;
		}
	}
	
	void OnSubmit()
	{
		// Installs the validator only for this Validate call and clears it before writing the
		// filtered text back. If any character was removed, an alert is shown.
		input.onValidate = this.CustomValidate;
		
		string before = input.value;
		string after = input.Validate(before);
		
		if(!before.Equals(after) && showAlert) {
			ShowAlert();
		}
		
		input.onValidate = null;
		input.value = after;
	}
	
	public char CustomValidate(string text, int pos, char ch)
	{
		if(CheckPermission(ch) == false)
		{
			// Per-character alerts appear only in Always mode, while Submit mode alerts once from
			// OnSubmit.
			if(showAlert && checkType == CheckType.Always) {
				ShowAlert(ch);
			}
			
			return '\0';
		}
		else
		{
			return ch;
		}
	}
	
	private bool CheckPermission(char ch)
	{
		return FilterExtension.CheckPermission(ch, _filterType);
	}
	
	void ShowAlert(char ch='\0')
	{
		// Time.time does not change within a frame, so this blocks a second alert in the same
		// frame.
		if(lastAlertTime == Time.time)
		{ // 가상자판 , 실제자판 만큼의 비정상 가용성을 차단.
			return;
		}
		
		// Each string is fetched only while it is still null or empty, so a string that was found
		// is reused by later alerts.
		if(string.IsNullOrEmpty(alertTitle)) {
			alertTitle = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("InputAlert_Title");
		}
		
		if(string.IsNullOrEmpty(alertMessage)) {
			string stringId = string.Format("InputAlert_Message_{0}", _filterType.ToString());
			alertMessage = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(stringId);
		}
		
		if(string.IsNullOrEmpty(alertButton)) {
			alertButton = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_Confirmation");
		}

		EtceteraAndroid.showAlert (alertTitle, alertMessage, alertButton);
		lastAlertTime = Time.time;
	}
}

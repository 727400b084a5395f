/*
 * The defence record as a popup ("DefenseRecordPopup", the common menu's OnDefenseRecord): the record's panel
 * (UIDefenseRecordPanel) inside it lists the defences when the popup opens and leaves the record when it closes.
 */
using UnityEngine;

public class UIDefenseRecordPopup : UIPopupActivity
{
	[SerializeField]
	private UIDefenseRecordPanel _record;

	public override void OnCreate(Intent it)
	{
		_record.OnEnter();
	}

	public override void OnClose()
	{
		_record.OnExit();
	}
}

using UnityEngine;

/// <summary>
/// The report of a cheater seen in a replay (ReplayManager through UIPopupUtil.ShowCrackerReportPopup,
/// "CrackUserReportPopup"): the guide's title and text; OK sends the report (ON_OK), Cancel goes back to
/// the replay (ON_CANCEL).
/// </summary>
public class UICrackUserReportPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _contents;

	public override void OnCreate(Intent it)
	{
		if (_title != null && it.Contains("TITLE"))
		{
			_title.text = (string)it["TITLE"];
		}
		if (_contents != null && it.Contains("CONTENTS"))
		{
			_contents.text = (string)it["CONTENTS"];
		}
		SetOnOK(it);
		SetOnCancel(it);
	}

	public override void OnClose()
	{
	}
}

using UnityEngine;

/// <summary>
/// The common popup that asks for a price before an action (UIPopupUtil.ShowCommonCostPopup, "CommonNewCostPopup"):
/// a title, a text, the price with its currency's icon and the confirm button's text. Confirm runs ON_NEXT (and
/// closes the popup first when CLOSE_ON_OK, else the action closes it); Cancel closes it and runs ON_CLOSE.
/// </summary>
public class UICommonNewCostPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _contents;

	[SerializeField]
	private UILabel _cost;

	[SerializeField]
	private UISprite _costIcon;

	[SerializeField]
	private UILabel _confirm;

	public override void OnCreate(Intent it)
	{
		if (it == null)
		{
			return;
		}
		if (_title != null)
		{
			_title.text = it.Contains("TITLE") ? (string)it["TITLE"] : string.Empty;
		}
		if (_contents != null)
		{
			_contents.text = it.Contains("CONTENTS") ? (string)it["CONTENTS"] : string.Empty;
		}
		if (_cost != null)
		{
			_cost.text = it.Contains("COST_VALUE") ? (string)it["COST_VALUE"] : string.Empty;
		}
		if (_costIcon != null && it.Contains("COST_TYPE"))
		{
			_costIcon.spriteName = ((string)it["COST_TYPE"]).GetPriceIconName();
		}
		if (_confirm != null && it.Contains("TEXT_CONFIRM"))
		{
			_confirm.text = (string)it["TEXT_CONFIRM"];
		}
		_keepWindowAfterOnOk = it.Contains("CLOSE_ON_OK") && (bool)it["CLOSE_ON_OK"] == false;
		if (it.Contains("ON_NEXT") && it["ON_NEXT"] != null)
		{
			_onOK = (OnClickAction)it["ON_NEXT"];
		}
		if (it.Contains("ON_CLOSE") && it["ON_CLOSE"] != null)
		{
			_onCancel = (OnClickAction)it["ON_CLOSE"];
		}
	}

	public override void OnClose()
	{
	}
}

using UnityEngine;

/// <summary>
/// The common popup with a price on its button ("CommonCostPopup": UIPopupUtil.ShowCostOverPopup, the inventory
/// expansion, a costume set's upgrade): a title, a text, the cost button (its name, the price or quantity and the
/// currency's icon) and Cancel. The cost button runs COST_BTN_CLICK (closing the popup first unless CLOSE_ON_OK
/// is false, when the action closes it); without an action it only closes the popup.
/// </summary>
public class UICommonCostPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _content;

	[SerializeField]
	private UILabel _costButtonName;

	[SerializeField]
	private UILabel _costValue;

	[SerializeField]
	private UISprite _costIcon;

	public override void OnCreate(Intent it)
	{
		if (it == null)
		{
			return;
		}
		SetText(_title, it, "TITLE");
		SetText(_content, it, "CONTENT");
		SetText(_costButtonName, it, "COST_BTN_NAME");
		SetText(_costValue, it, "COST_VALUE");
		if (_costIcon != null && it.Contains("COST_TYPE"))
		{
			_costIcon.spriteName = ((string)it["COST_TYPE"]).GetPriceIconName();
		}
		_keepWindowAfterOnOk = it.Contains("CLOSE_ON_OK") && (bool)it["CLOSE_ON_OK"] == false;
		if (it.Contains("COST_BTN_CLICK") && it["COST_BTN_CLICK"] != null)
		{
			_onOK = (OnClickAction)it["COST_BTN_CLICK"];
		}
	}

	private static void SetText(UILabel label, Intent it, string key)
	{
		if (label != null)
		{
			label.text = it.Contains(key) ? (string)it[key] : string.Empty;
		}
	}

	public override void OnClose()
	{
	}
}

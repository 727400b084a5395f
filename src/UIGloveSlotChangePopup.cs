using Champion.UI;
using Marlboro.GameItem;
using UnityEngine;

/// <summary>
/// The slot change (UIGearModifyPanel, equipping a gear of the kind a slot already holds): the gear in the slot
/// (PREV_GLOVE) and the gear that would take its place (CUR_GLOVE); OK puts it there (ON_OK), Cancel keeps the slot.
/// </summary>
public class UIGloveSlotChangePopup : UIPopupActivity
{
	[SerializeField]
	private UIGearListItem prevGlove;

	[SerializeField]
	private UIGearListItem curGlove;

	public override void OnCreate(Intent it)
	{
		SetOnOK(it);
		if (prevGlove != null)
		{
			prevGlove.init(it.GetValue<GearItem>("PREV_GLOVE"), gameObject, false);
		}
		if (curGlove != null)
		{
			curGlove.init(it.GetValue<GearItem>("CUR_GLOVE"), gameObject, false);
		}
	}

	public override void OnClose()
	{
	}
}

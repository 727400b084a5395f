using Marlboro.GameItem;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// The glove level-up's result ("GearUpgradeCompletePopup", from UIGloveLevelUpPanel.OnLevelUp: MAIN_GLOVE, PREV_ITEM,
/// IS_LEVELUP, EXP, ON_OK): the glove, its level (the one before and the new one when it went up) and the experience
/// the materials gave; OK closes it and runs ON_OK.
/// </summary>
public class UIGearUpgradeCompletePopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _name;

	[SerializeField]
	private UILabel _level;

	[SerializeField]
	private UILabel _exp;

	public override void OnCreate(Intent it)
	{
		SetOnOK(it);
		GearItem glove = it.Contains("MAIN_GLOVE") ? it["MAIN_GLOVE"] as GearItem : null;
		GearItem prev = it.Contains("PREV_ITEM") ? it["PREV_ITEM"] as GearItem : null;
		if (glove == null)
		{
			return;
		}
		GearItemData data = GameItemTable.Instance.GetGear(glove.id);
		_name.text = data != null ? StringTable.Instance.GetItem(data.nameID) : string.Empty;
		bool levelUp = it.Contains("IS_LEVELUP") && (bool)it["IS_LEVELUP"] && prev != null;
		_level.text = levelUp
			? StringTable.Instance.Format("Popup_GlovesUpgrade_LevelUp", prev.level, glove.level)
			: StringTable.Instance.Format("Popup_GlovesUpgrade_NowLevel", glove.level);
		_exp.text = StringTable.Instance.Format("Popup_GlovesUpgrade_GainExp", it.Contains("EXP") ? it["EXP"] : 0);
	}

	public override void OnClose()
	{
	}
}

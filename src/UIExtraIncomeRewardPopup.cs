using Marlboro.ExtraIncome;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// The part-time job's pay the player collected ("ExtraIncomeRewardPopup", opened by UICommonMenu's bonus gold
/// button): what was paid (SELECTED_ITEM_DATA) and an OK. The profile the reward reply kept for later
/// (PCDataManager.RefreshProfile(ack, false)) is applied as the popup closes, so the top menu's money counts up
/// after the player has seen the pay.
/// </summary>
public class UIExtraIncomeRewardPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _title;
	[SerializeField]
	private UILabel _reward;

	private ExtraIncomePriceData _rewardData;

	public override void OnCreate(Intent it)
	{
		_rewardData = it["SELECTED_ITEM_DATA"] as ExtraIncomePriceData;

		if (_title != null)
		{
			_title.text = StringTable.Instance.GetItem("Popup_ExtraIncome_Title");
		}
		if (_reward != null)
		{
			int value = _rewardData != null ? _rewardData.RewardValue : 0;
			_reward.text = StringTable.Instance.Format("Popup_ExtraIncome_Reward_" + (_rewardData != null ? _rewardData.RewardType : "G"), value.ToString("n0"));
		}
	}

	public override void OnClose()
	{
		PCDataManager.instance.RefreshProfile();
	}
}

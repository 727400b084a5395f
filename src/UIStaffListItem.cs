/*
 * A staff member on the staff screen: its name and its contract (the time left, or not hired); Hire takes a
 * contract for cash, the ad button one for the ad watched (StaffManager.RequestPurchase). A staff member who follows
 * on another (LinkedId) is locked until unlocked: Hire reads Unlock and unlocks it for cash, the ad is hidden.
 */
using Marlboro.Advertisement;
using Marlboro.MatchBot;
using Marlboro.Shop;
using Marlboro.StringTable;
using MaldivesUnity.Util;
using UnityEngine;

public class UIStaffListItem : MonoBehaviour
{
	private const string StaffAdName = "Staff";

	[SerializeField]
	private int productId;

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel stateLabel;

	[SerializeField]
	private UILabelHelper hireLabel;

	[SerializeField]
	private GameObject adButton;

	private bool locked;

	public void Refresh()
	{
		StaffProductItem item = StaffProductTable.Instance.GetStaffData(productId);
		if (item == null)
		{
			return;
		}
		nameLabel.text = StringTable.Instance.GetItem(item.StaffName);
		StaffInfo info = StaffManager.instance.GetPlayerStaffOfType(item.StaffOptionType);
		bool hired = StaffManager.instance.IsPlayerStaffOfTypeActive(item.StaffOptionType) && info != null;
		stateLabel.text = hired ? CommonUtil.GetRemainTime(info.expired_datetime).ToString(2) : StringTable.Instance.GetItem("Scene_Staff_NotHired");
		locked = item.LinkedId > 0 && !StaffManager.instance.IsPlayerStaffOfTypeUnlocked(item.StaffOptionType);
		hireLabel.SetTextWithId(locked ? "Scene_Staff_Unlock" : "Scene_Staff_HireCash");
		adButton.SetActive(!locked);
	}

	public void OnClickCash()
	{
		StaffManager.instance.RequestPurchase(productId, locked, true);
	}

	public void OnAdReward()
	{
		AdUnitData adData = AdTable.Instance.Get(StaffAdName);
		StaffManager.instance.RequestPurchase(productId, (adData != null) ? adData.ID : 0);
	}
}

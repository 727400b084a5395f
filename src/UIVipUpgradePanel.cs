/*
 * The VIP screen's panel: the sponsor (its mark, grade and level, UIBoxerInfoSponsor; its bonus in a tooltip while
 * pressed), Achieve for its lowest grade whose unlocking achievement is reached (Vip/RequestAchieveVip) and Equip
 * (Vip/RequestEquipVip), its Equipped mark while it is the equipped VIP. The answers' VIP list replaces the player's;
 * a refusal says why (no grade yet to equip; no grade in reach: the next grade's achievement, or the top grade reached).
 */
using System.Collections.Generic;
using Champion.UI.Boxer;
using MaldivesUnity;
using Marlboro.StringTable;
using Marlboro.Vip;
using UnityEngine;

public class UIVipUpgradePanel : UIPanelActivity
{
	[SerializeField]
	private int vipId = 1;

	[SerializeField]
	private UIBoxerInfoSponsor sponsor;

	[SerializeField]
	private GameObject tooltipTarget;

	[SerializeField]
	private GameObject equippedMark;

	public override void OnEnter()
	{
		base.OnEnter();
		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();
		if (sponsor != null)
		{
			sponsor.Set(GetVipInfo(), true);
		}
		equippedMark.SetActive(GetVipInfo().IsEquip);
	}

	/// <summary>
	/// The player's VIP info of the sponsor; a not yet reached one for a sponsor the player doesn't hold.
	/// </summary>
	private VipInfo GetVipInfo()
	{
		VipInfo info = MonoSingleton<VipManager>.instance.GetVipInfo(vipId);
		if (info == null)
		{
			info = new VipInfo();
			info.vipID = vipId;
		}
		return info;
	}

	public void OnClickAchieve()
	{
		VipInfo info = GetVipInfo();
		if (info.data == null)
		{
			return;
		}

		VipOptionData next = null;
		foreach (VipOptionData option in info.data.options)
		{
			if (info.CanComplete(option.grade))
			{
				VipService.RequestComplete(vipId, option.unlockId, OnVipResult);
				return;
			}
			if (next == null && !info.IsUnlock(option.grade))
			{
				next = option;
			}
		}
		// No grade in reach: the next grade's achievement comes first (none left: the top grade is reached).
		if (next != null)
		{
			ShowRefusal(StringTable.Instance.Format("Popup_VipAchieve_NotReached_Desc", AchievementManager.GetTitleText(next.unlockId)));
		}
		else
		{
			ShowRefusal(StringTable.Instance.GetItem("Popup_VipAchieve_TopGrade_Desc"));
		}
	}

	public void OnClickEquip()
	{
		if (GetVipInfo().type == VipGradeType.VIP_GRADE_NONE)
		{
			ShowRefusal(StringTable.Instance.GetItem("Popup_VipEquip_NoGrade_Desc"));
			return;
		}
		VipService.RequestEquip(vipId, OnVipResult);
	}

	private void ShowRefusal(string message)
	{
		UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Scene_Title_Vip"), message);
	}

	public void OnSponsorPress()
	{
		UIVipTooltip.OnTooltipStart(tooltipTarget, GetVipInfo(), true);
	}

	public void OnSponsorRelease()
	{
		UIVipTooltip.OnTooltipEnd();
	}

	private void OnVipResult(MaldivesResult result, List<VipInfo> vipInfo)
	{
		if (result.isSuccess)
		{
			MonoSingleton<VipManager>.instance.Refresh(vipInfo);
			Refresh();
		}
		else
		{
			UIPopupShortcut.CreateServerRequestFailed(result);
		}
	}
}

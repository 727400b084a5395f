/*
 * The staff screen's panel: each staff member's row (UIStaffListItem), shown again whenever the player's staff
 * change (a contract taken).
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStaffPanel : UIPanelActivity
{
	[SerializeField]
	private List<UIStaffListItem> items = new List<UIStaffListItem>();

	public override void OnEnter()
	{
		base.OnEnter();
		StaffManager.instance.onStaffInfoRefresh -= OnStaffInfoRefresh;
		StaffManager.instance.onStaffInfoRefresh += OnStaffInfoRefresh;
		Refresh();
	}

	public override void OnExit()
	{
		base.OnExit();
		StaffManager.instance.onStaffInfoRefresh -= OnStaffInfoRefresh;
	}

	public override void Refresh()
	{
		base.Refresh();
		for (int i = 0; i < items.Count; ++i)
		{
			items[i].Refresh();
		}
	}

	private void OnStaffInfoRefresh(bool isUnlock)
	{
		Refresh();
	}
}

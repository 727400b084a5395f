/*
 * Hosts the clan management screen with three tabs: info (0), join waiting list (1) and master
 * member list (2). On entry it opens the info tab and asks ClanManager for received join requests
 * to set a pending-count badge. Backup and Restore carry the current tab and the last member whose
 * profile was opened across a scene change. That member id is passed to tabs 1 and 2 under
 * BEFORE_MEMBER so their lists can return to it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Marlboro.Clan;
using Marlboro.Xml;

public class UIClanManagementPanel : UIPanelActivity, Champion.IBackable
{
	[SerializeField]
	private UITabPanelActivity tabPanelActivity;

	[SerializeField]
	private UILabelHelper _labelWaitUserCount;

	[SerializeField]
	private GameObject _objWaitUserCount;

	/// <summary>
	/// Member id handed to the wait and master tabs; OnEnter resets it to 0 and Restore sets it
	/// from saved data.
	/// </summary>
	private long _beforeMember;

	// Scene 전환시 클래스 인스턴스가 초기화되기때문에 백업해둘 데이터를 알려준다.
	public override Champion.IBackup Backup()
	{
		return new BackupData()
		{
			tab = tabPanelActivity.GetCurTabIdx(),
			findMember = ClanManager.instance.saveMemberIndx
		};
	}

	// 백업한 데이터를 전달하여 상태를 복원할 기회를 준다. 단, 데이터가 있을 경우에만 호출한다.
	public override void Restore(Champion.IBackup backup)
	{
		var recoveryData = backup as BackupData;
		if (recoveryData == null)
		{
			return;
		}

		_beforeMember = recoveryData.findMember;
		// Tab values other than 0, 1 and 2 leave the tab unchanged.
		switch (recoveryData.tab)
		{
			case 0:
				OnInfoTab();
				break;
			case 1:
				OnWaitTab();
				break;
			case 2:
				OnMasterTab();
				break;
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// Clearing both saved member ids on a fresh entry makes the tabs open at the top of their
		// lists.
		ClanManager.instance.saveMemberIndx = 0;
		_beforeMember = 0;
		OnInfoTab();
		// The badge reads 0 until the join request list arrives.
		_labelWaitUserCount.DoRefresh(0);
		// 클랜 가입신청 리스트 가져오기
		ClanManager.instance.GetClanJoinRecvList(delegate
		(
			MaldivesUnity.MaldivesResult result,
			List<ClanJoinHistoryInfo> joinList
		)
		{
			OnRefreshWaitUserCount(joinList.Count);
		});

	}

	public void OnRefreshWaitUserCount(int count)
	{
		_labelWaitUserCount.DoRefresh(count);
		// The badge object is visible only while at least one request is pending.
		_objWaitUserCount.SetActive(count > 0);
	}

	public void OnInfoTab()
	{
		if (this.tabPanelActivity == null)
			return;
		// The info tab gets no intent because it doesn't read BEFORE_MEMBER.
		this.tabPanelActivity.SetTab(0, null);
	}

	public void OnWaitTab()
	{
		if (this.tabPanelActivity == null)
		{
			return;
		}

		Intent bufferIntent = new Intent();
		bufferIntent["BEFORE_MEMBER"] = _beforeMember;
		this.tabPanelActivity.SetTabEnterRefresh(1, bufferIntent);
	}

	public void OnMasterTab()
	{
		if (this.tabPanelActivity == null)
			return;

		Intent bufferIntent = new Intent();
		bufferIntent["BEFORE_MEMBER"] = _beforeMember;
		this.tabPanelActivity.SetTabEnterRefresh(2, bufferIntent);
	}

	// The clan screen opened this panel in its own scene (UIClanMainPanel.OnBtnClanMasterMenu): back returns to it.
	public bool Back()
	{
		Champion.UI.UIManager.instance.ChangePanel("ClanMainPanel");
		return true;
	}

	private class BackupData : Champion.IBackup
	{
		/// <summary>
		/// Tab index as passed to Restore: 0 info, 1 wait, 2 master.
		/// </summary>
		public int tab;
		public long findMember;
	}
}

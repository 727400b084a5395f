/*
 * Lists clan members for the master to manage in a recycling scroll view. OnEnterPanel copies
 * ClanManager's member list into _list as ClanMemberInfoSort entries, sorts it, redraws, and
 * scrolls to the member id passed in under BEFORE_MEMBER. The scroll view asks OnScrolling to fill
 * each visible row, and OnScrolling hands the matching _list entry to a
 * UIClanManagementMasterItem. DeleteMember removes a member from ClanManager's list and rebuilds
 * _list; the caller must then call OnRefresh.
 */
using System.Collections.Generic;
using UnityEngine;
using Champion.UI;
using Marlboro.GameCustomData;
using Marlboro.Xml;
using Marlboro.Clan;

public class UIClanManagementMasterTab : UITabActivity
{
	[SerializeField]
	private UIRecyclingScrollView _scrollView;
	[SerializeField]
	private UILabelHelper _memberCount;

	/// <summary>
	/// Member id to scroll to on entry; 0 when none was saved.
	/// </summary>
	private long _beforeMemberIdx;
	/// <summary>
	/// Sorted display copy of ClanManager.clanMemberList. Indexes from the scroll view refer to
	/// this list, not to the manager's.
	/// </summary>
	private List<ClanMemberInfoSort> _list = new List<ClanMemberInfoSort>();

	public override void OnClose()
	{
	}

	public override void OnEnterPanel()
	{
		// The Parcel value must be a boxed long (the panel stores a long field); any other boxed
		// type makes this unboxing cast throw.
		_beforeMemberIdx = (long)Parcel["BEFORE_MEMBER"];
		ClanMemberInfoSort clanMemberInfo;
		ClanManager manager = ClanManager.instance;
		_list.Clear();
		for (int i = 0; i < manager.clanMemberList.Count; ++i)
		{
			clanMemberInfo = new ClanMemberInfoSort();
			clanMemberInfo.CONTRIBUTION_POINT = manager.clanMemberList[i].CONTRIBUTION_POINT;
			clanMemberInfo.Country = manager.clanMemberList[i].Country;
			clanMemberInfo.DONATION_POINT = manager.clanMemberList[i].DONATION_POINT;
            clanMemberInfo.order = manager.clanMemberList[i].DONATION_POINT;
            clanMemberInfo.Introduction = manager.clanMemberList[i].Introduction;
			clanMemberInfo.LastDonationTime = manager.clanMemberList[i].LastDonationTime;
			clanMemberInfo.LastPlayTime = manager.clanMemberList[i].LastPlayTime;
			clanMemberInfo.MemberIdx = manager.clanMemberList[i].MemberIdx;
			// The sort key is donation points, except that the master's key is set to 9999999, so
			// a high-to-low sort puts the master first. With donations 300 and 120 and a master
			// with 50, the order is master, 300, 120.
			if (manager.clanMemberList[i].MemberIdx == manager.clanInfo.MasterMemberIdx)
			{
				clanMemberInfo.order = 9999999;
			}
			clanMemberInfo.Name = manager.clanMemberList[i].Name;
			clanMemberInfo.Position = manager.clanMemberList[i].Position;
			clanMemberInfo.SCORE = manager.clanMemberList[i].SCORE;
			clanMemberInfo.ThumbnailUrl = manager.clanMemberList[i].ThumbnailUrl;
			clanMemberInfo.TIER_DATA = manager.clanMemberList[i].TIER_DATA;
			_list.Add(clanMemberInfo);
		}

		_list.Sort(ListSort);

		OnRefresh();
		// findIdx stays 0 when the member isn't found, which leaves the list at its top.
		int findIdx = 0;
		for (int i = 0; i <_list.Count;i++)
		{
			if (_list[i].MemberIdx == _beforeMemberIdx)
			{
				findIdx = i;
				break;
			}
		}
		int raginx = 4;
		UIPanel panel = _scrollView.GetComponent<UIPanel>();
		if (panel != null)
		{
			// Number of rows the clip area shows: clip height divided by cell height, both
			// truncated to int, e.g. 600 / 150 = 4. The value 4 is used when there is no UIPanel.
			// Scrolling happens only when the list is longer than this.
			raginx = ((int)panel.clipRange.w / (int)_scrollView.cellHeight);
		}

		if(_list.Count > raginx)
		{
			if (findIdx != 0)
			{
				_scrollView.MoveTo(findIdx);
			}
		}
	}

	int ListSort(ClanMemberInfoSort a, ClanMemberInfoSort b)
	{
		// Comparing b to a gives descending order. List.Sort is not stable, so members with equal
		// donation points may change places between rebuilds.
		return b.order.CompareTo(a.order);
	}

	public override void OnLeavePanel()
	{
	}

	public override void OnRefresh()
	{
		// 멤버 리스트 초기화
		int index = 0;
		if (_list != null)
		{
			index = _list.Count;
		}
		_scrollView.Initialization(index, OnScrolling);
		// 클랜 회원 수
		var maxCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
		_memberCount.DoRefresh(ClanManager.instance.clanInfo.MemberCount, maxCount);
		// With fewer than 4 rows, the view snaps back to its first position.
		if (index < 4)
		{
			_scrollView.ResetFirstPosition();
		}
	}

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		UIClanManagementMasterItem memberItem = item.GetComponent<UIClanManagementMasterItem>();
		if (memberItem == null)
		{
			return;
		}
		// index is a position in the sorted _list.
		ClanMemberInfoSort info = _list[index];
		memberItem.Init(info, this);
	}

	public void DeleteMember(long memberIdx)
	{
		foreach (var info in ClanManager.instance.clanMemberList)
		{
			// Only the first entry with this id is removed; the break is required because removing
			// during foreach invalidates the enumerator.
			if (info.MemberIdx == memberIdx)
			{
				ClanManager.instance.clanMemberList.Remove(info);
				break;
			}
		}

		// Rebuilds _list exactly as OnEnterPanel does, so the master stays first. The scroll view
		// is not touched here.
		ClanMemberInfoSort clanMemberInfo;
		ClanManager manager = ClanManager.instance;
		_list.Clear();
		for (int i = 0; i < manager.clanMemberList.Count; ++i)
		{
			clanMemberInfo = new ClanMemberInfoSort();
			clanMemberInfo.CONTRIBUTION_POINT = manager.clanMemberList[i].CONTRIBUTION_POINT;
			clanMemberInfo.Country = manager.clanMemberList[i].Country;
			clanMemberInfo.DONATION_POINT = manager.clanMemberList[i].DONATION_POINT;
            clanMemberInfo.order = manager.clanMemberList[i].DONATION_POINT;
            clanMemberInfo.Introduction = manager.clanMemberList[i].Introduction;
			clanMemberInfo.LastDonationTime = manager.clanMemberList[i].LastDonationTime;
			clanMemberInfo.LastPlayTime = manager.clanMemberList[i].LastPlayTime;
			clanMemberInfo.MemberIdx = manager.clanMemberList[i].MemberIdx;
			if (manager.clanMemberList[i].MemberIdx == manager.clanInfo.MasterMemberIdx)
			{
				clanMemberInfo.order = 9999999;
			}
			clanMemberInfo.Name = manager.clanMemberList[i].Name;
			clanMemberInfo.Position = manager.clanMemberList[i].Position;
			clanMemberInfo.SCORE = manager.clanMemberList[i].SCORE;
			clanMemberInfo.ThumbnailUrl = manager.clanMemberList[i].ThumbnailUrl;
			clanMemberInfo.TIER_DATA = manager.clanMemberList[i].TIER_DATA;
			_list.Add(clanMemberInfo);
		}

		_list.Sort(ListSort);
	}
}

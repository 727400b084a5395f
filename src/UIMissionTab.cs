using System.Collections.Generic;
using Marlboro.Achievement;
using UnityEngine;

/// <summary>
/// A tab of the mission popup: the missions of its types (AchievementManager.CurMissionList), in
/// the manager's order (asked of the server again as the tab opens), one UIMissionListItem each in the grid; a mission's reward button asks
/// the server for the reward and shows the list again. The tab's mark is on while one of its
/// missions can be completed.
/// </summary>
public abstract class UIMissionTab : UITabActivity
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private GameObject itemPrefab;

	[SerializeField]
	private GameObject completeMark;

	private readonly List<UIMissionListItem> items = new List<UIMissionListItem>();

	/// <summary>
	/// The mission types the tab lists.
	/// </summary>
	protected abstract MissionType[] missionTypes { get; }

	public override void OnEnterPanel()
	{
		Build();
		if (scrollView != null)
		{
			scrollView.ResetPosition();
		}
		// The missions' progress asked again: the list shows it when the answer comes.
		MonoSingleton<AchievementManager>.instance.RequestMissionList(Build);
	}

	public override void OnLeavePanel()
	{
		RefreshMarks();
	}

	public override void OnClose()
	{
		foreach (UIMissionListItem item in items)
		{
			if (item != null)
			{
				item.gameObject.SetActive(false);
			}
		}
	}

	public override void OnRefresh()
	{
		Build();
	}

	/// <summary>
	/// The tab's mark: on while one of its missions can be completed.
	/// </summary>
	public void RefreshMarks()
	{
		if (completeMark == null)
		{
			return;
		}
		AchievementManager manager = MonoSingleton<AchievementManager>.instance;
		bool any = false;
		foreach (int id in Missions())
		{
			if (manager.CanComplete(id) && !manager.IsRewarded(id))
			{
				any = true;
				break;
			}
		}
		completeMark.SetActive(any);
	}

	private List<int> Missions()
	{
		List<int> missions = new List<int>();
		Dictionary<MissionType, List<int>> all = MonoSingleton<AchievementManager>.instance.CurMissionList;
		if (all == null)
		{
			return missions;
		}
		foreach (MissionType type in missionTypes)
		{
			List<int> list;
			if (all.TryGetValue(type, out list) && list != null)
			{
				missions.AddRange(list);
			}
		}
		return AchievementManager.SortMissionList(missions);
	}

	private void Build()
	{
		List<int> missions = Missions();
		Transform parent = grid != null ? grid.transform : transform;
		while (items.Count < missions.Count && itemPrefab != null)
		{
			GameObject obj = NGUITools.AddChild(parent.gameObject, itemPrefab);
			items.Add(obj.GetComponent<UIMissionListItem>());
		}
		for (int i = 0; i < items.Count; ++i)
		{
			if (items[i] == null)
			{
				continue;
			}
			bool used = i < missions.Count;
			items[i].gameObject.SetActive(used);
			if (used)
			{
				items[i].Init(missions[i], OnReward);
			}
		}
		if (grid != null)
		{
			grid.Reposition();
		}
		RefreshMarks();
	}

	private void OnReward(int missionId)
	{
		AchievementManager.RequestMissionRewarded(new int[] { missionId }, (AchievementService.OnAchievementComplete)((result, status, rewards) =>
		{
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			Build();
		}));
	}
}

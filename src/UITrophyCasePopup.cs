/*
 * The trophy case's popup (UITrophyCaseListItem opens it with TROPHY_DATA, TROPHY_PANEL and ACHV_ID): the
 * trophy's name and its tab's achievements, one UITrophyCaseAchvListItem row each, made from the row template.
 * A row's reward claims the achievement (AchievementManager.RequestComplete); then the rows and the trophy case's
 * list show it rewarded.
 */
using System.Collections.Generic;
using Marlboro.Achievement;
using Marlboro.StringTable;
using UnityEngine;

public class UITrophyCasePopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private GameObject _rowTemplate;

	private TrophyData _trophyData;
	private UITrophyCasePanel _panel;
	private readonly List<UITrophyCaseAchvListItem> _rows = new List<UITrophyCaseAchvListItem>();

	public override void OnCreate(Intent it)
	{
		_trophyData = it["TROPHY_DATA"] as TrophyData;
		_panel = it["TROPHY_PANEL"] as UITrophyCasePanel;
		if (_trophyData != null)
		{
			_title.text = StringTable.Instance.GetItem(_trophyData.Name);
		}
		Build();
	}

	private void Build()
	{
		List<AchievementData> list = (_trophyData != null) ? AchievementTable.Instance.GetTrophyTabAchivList(_trophyData.Tab) : null;
		int count = (list != null) ? list.Count : 0;
		while (_rows.Count < count)
		{
			GameObject row = NGUITools.AddChild(_grid.gameObject, _rowTemplate);
			row.SetActive(true);
			_rows.Add(row.GetComponent<UITrophyCaseAchvListItem>());
		}
		for (int i = 0; i < _rows.Count; ++i)
		{
			_rows[i].gameObject.SetActive(i < count);
			if (i < count)
			{
				_rows[i].Init(list[i].AchievementID, OnReward);
			}
		}
		_grid.Reposition();
	}

	private void OnReward(int achievementId)
	{
		AchievementManager.instance.RequestComplete(achievementId, (result, complete, rewards) =>
		{
			if (!result.isSuccess)
			{
				return;
			}
			Build();
			if (_panel != null)
			{
				_panel.RefreshList();
			}
		});
	}

	public override void OnClose()
	{
	}
}

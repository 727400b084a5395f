/*
 * Shows last week's league result: the ranking list in a recycling scroll view, the player's
 * division with its emblem and background, the member count and the division reward. Data arrives
 * through the Intent under DIVISION_RANKING and DIVISION_REWARD. Backup writes the same keys back,
 * so a popup created from the backup shows the same data. SELECT_INDEX is read but not written
 * back, so such a popup scrolls to the player's own rank.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Champion.UI;
using Marlboro;
using Marlboro.DivisionLeague;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Xml;

public class UILastWeekLeaguePopup : UIPopupActivity
{
	private DivisionRanking prevRanking;
	private List<RewardItem> prevReward;

	/// <summary>
	/// Holds one entry per division; entry i is used for division i+1.
	/// </summary>
	[Serializable]
	protected class LeagueSprites
	{
		[SerializeField]
		string emblemSpriteName;

		[SerializeField]
		string backgroundSpriteName;

		public string EmblemName { get { return emblemSpriteName; } }
		public string BackgroundName { get { return backgroundSpriteName; } }
	}

	[SerializeField]
	UITexture rewardTexture;

	[SerializeField]
	UILabel rewardLabel;

	[SerializeField]
	UILabel grade;

	[SerializeField]
	UILabel userCountLabel;

	[SerializeField]
	UIRecyclingScrollView scrollView;

	[SerializeField]
	LeagueSprites[] spriteNames;

	[SerializeField]
	UISprite leagueGrade;

	[SerializeField]
	UISprite leagueGradeBG_R;
	Vector3 panelCenter = Vector3.zero;

	int selectIndex = -1;

	public override void OnCreate(Intent it) {
		prevRanking = it["DIVISION_RANKING"] as DivisionRanking;
		prevReward = it["DIVISION_REWARD"] as List<RewardItem>;

		if (it.Contains("SELECT_INDEX"))
			selectIndex = (int)it["SELECT_INDEX"];

		// Without ranking data nothing is built, and the scroll view is left uninitialised.
		if (prevRanking == null)
			return;

		CreateRankingList();
		if (prevRanking != null && prevRanking.MyData != null)
		{
			string individualTxt = string.Format("Common_ChampionGradeLevel_{0}", (int)((DivisionRankingItem)prevRanking.MyData).DIVISION);
			grade.text = StringTable.Instance.Format("Popup_ChampionLeagueRank_BannerTitle_Grade", StringTable.Instance.GetItem(individualTxt));
			userCountLabel.text = string.Format("{0}\n{1}", StringTable.Instance.GetItem("Popup_LastChampionLeagueRank_MemberCount_Guide"), StringTable.Instance.Format("Popup_LastChampionLeagueRank_MemberCount_Value", prevRanking.Count));

			// Division values start at 1, so division 3 reads spriteNames[2]. The array needs an
			// entry for every division.
			leagueGrade.spriteName = spriteNames[(int)((DivisionRankingItem)prevRanking.MyData).DIVISION - 1].EmblemName;
			leagueGrade.ResetAspectRatio();

			leagueGradeBG_R.spriteName = spriteNames[(int)((DivisionRankingItem)prevRanking.MyData).DIVISION - 1].BackgroundName;
			leagueGradeBG_R.ResetAspectRatio();

			RewardItem rewardTarget = null;
			// From week 2 on, the reward is the first item from the table for the previous week
			// and the player's division. In week 1 or earlier, it falls back to the first reward
			// passed in. When neither gives an item, the reward texture and label keep their
			// prefab content.
			if (Constants.CurWeekIdx - 1 >= 1)
			{
				List<RewardItem> rewardItemList = null;

				rewardItemList = DivisionLeagueTable.Instance.GetRewardItem(Constants.CurWeekIdx - 1, (int)((DivisionRankingItem)prevRanking.MyData).DIVISION, 1, 0, false);

				if (rewardItemList != null && rewardItemList.Count > 0)
					rewardTarget = rewardItemList[0];
			}
			else if (prevReward != null && prevReward.Count > 0)
				rewardTarget = prevReward[0];

			if (rewardTarget != null)
			{
				rewardTexture.Set(rewardTarget);
				rewardLabel.text = rewardTarget.GetRewardText(true);
			}

			// Scrolls to the chosen row, then clamps the view within its bounds once scrolling
			// ends.
			scrollView.AutoScroll(GetSelectIndex(), float.MaxValue, () => { scrollView.RestrictWithinBounds(true); });

			foreach (UIPanel panel in GetComponentsInChildren<UIPanel>())
				panel.Refresh();
		}
	}

	public override void OnClose() {}

	public override void OnUpdate() {}

	public override Intent Backup() {
		Intent it = base.Backup();
		it["DIVISION_RANKING"] = prevRanking;
		it["DIVISION_REWARD"] = prevReward;
		return it;
	}

	void CreateRankingList()
	{
		// Rows are bound as they come into view. The callback turns the entry index into a profile
		// with rank index+1, so row 0 is rank 1.
		scrollView.Initialization(prevRanking.Count, (item, index) =>
			{
				if (item != null && item.target != null)
				{
					UILastWeekLeagueListItem target = item.target.GetComponent<UILastWeekLeagueListItem>();
					if (target != null)
					{
						TCRankingProfile profile = DivisionLeagueManager.TranslateRankingProfile(index + 1, prevRanking[index]);
						target.InitListItem(profile, this, scrollView, index);
					}
				}
			});
	}

	public void OnUserClick(long memberIdx)
	{
		if (scrollView != null)
		{
			// Opens the profile and closes this popup only when the list is fully at rest and no
			// panel is being brought up; taps during scrolling are ignored.
			if (scrollView.currentMomentum.Equals(Vector3.zero) && !MonoSingleton<UIPanelManager>.instance.isBringing)
			{
				UIPanelManager.ShowProfilePanel(memberIdx);
				MonoSingleton<UIPopupManager>.instance.ClosePopup();
			}
		}
	}

	void SetChampionLeagueGradeIcon(int grade)
	{
		leagueGrade.spriteName = string.Format("TCH_CommonGUI_ico_UserClass_{0}", grade);
	}

	int GetSelectIndex()
	{
		// An explicit SELECT_INDEX wins. Otherwise the player's rank becomes a zero-based row, so
		// rank 5 gives row 4.
		return selectIndex >= 0 ? selectIndex : (prevRanking.MyRank - 1);
	}
}

/*
 * Shows the result of a finished league week. The ranking list from the intent fills a recycling
 * scroll view, the player's division tier goes into the grade label, and one reward icon is built
 * or reused. OnCreate reads the ranking, the optional reward list and the optional select index,
 * builds the list, then scrolls to the player's row. Backup writes the ranking and reward back
 * under the same keys so the popup can be rebuilt, but the select index is not saved. Clicking a
 * row opens that member's profile and closes this popup, but only when the list is at rest.
 */
using Marlboro;
using Marlboro.DivisionLeague;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;
using System.Collections.Generic;
using UnityEngine;

public class UILeagueClosedPopup : UIPopupActivity
{
    private Vector3 panelCenter = Vector3.zero;

    [SerializeField]
    private UILabel grade;
    [SerializeField]
    private UIRecyclingScrollView scrollView;
	
	private DivisionRanking prevRanking = null;
	private List<RewardItem> prevReward = null;

	[SerializeField] private Transform _commonRewardIconPos = null;

    /// <summary>
    /// -1 means no row was requested, so GetSelectIndex falls back to the player's rank.
    /// </summary>
    private int selectIndex = -1;

    public override void OnCreate(Intent it)
    {
        prevRanking = it["DIVISION_RANKING"] as DivisionRanking;
		prevReward = it["DIVISION_REWARD"] as List<RewardItem>;

		if (it.Contains("SELECT_INDEX"))
        {
            selectIndex = (int)it["SELECT_INDEX"];
        }
        // Without a ranking nothing is built, and the mail post invalidation at the end is skipped
        // too.
        if (prevRanking == null) return;
        
        CreateRankingList();
		if (prevRanking != null && prevRanking.MyData != null)
		{
			string divisionGradeImageResourceName = string.Format ("Common_ChampionGradeLevel_{0}", prevRanking.MyData.DIVISION);
			grade.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format ("Popup_WeeklyRewardGuide_RewardsInfo_BoxTier",
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem (divisionGradeImageResourceName));

			List<RewardItem> rewardList = null;
			// After the first week, the reward comes from the table for the previous week, by
			// division and rank. In the first week (index 1 or lower) the reward list from the
			// intent is used instead. Only the first reward item gets an icon.
			if (Constants.CurWeekIdx - 1 >= 1) {
				rewardList = BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewardItem (Constants.CurWeekIdx - 1, prevRanking.MyData.DIVISION, prevRanking.MyRank);

				if (rewardList != null && rewardList.Count > 0) {
					CreateCommonRewardIcon (rewardList [0]);
				}
			} else if (prevReward != null && prevReward.Count > 0) {
				CreateCommonRewardIcon (prevReward [0]);
			}

            // 스크롤 자동 이동
            scrollView.AutoScroll(GetSelectIndex(), float.MaxValue, () =>
            {
                scrollView.RestrictWithinBounds(true);
            });                          

            // Every child panel is refreshed after the list and labels change, so the new content
            // is redrawn.
            UIPanel[] panels = GetComponentsInChildren<UIPanel>();
            foreach (UIPanel panel in panels)
            {
                panel.Refresh();
            }
        }

        MaldivesMailPost.Instance.Invalidate();
    }

	private void CreateCommonRewardIcon(RewardItem data) {
		if (data != null) {
			// The prefab is instantiated only once under the anchor. Later calls reinitialise the
			// existing first child instead of stacking a second icon.
			if (_commonRewardIconPos.transform.childCount == 0) {
				string prefabPath = string.Format ("Prefabs/UI/UIItems/CommonRewardIcon");
				GameObject obj = Object.Instantiate (Resources.Load<GameObject>(prefabPath));
				UICommonRewardIcon comp = obj.GetComponent<UICommonRewardIcon> ();
				if (comp != null) {
					comp.Init (data);
				}
				// Reset after parenting so the icon sits exactly on the anchor with its prefab
				// scale.
				obj.transform.SetParent(_commonRewardIconPos.transform);
				obj.transform.localEulerAngles = Vector3.zero;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
			} else {
				UICommonRewardIcon comp = _commonRewardIconPos.GetChild(0).GetComponent<UICommonRewardIcon> ();
				if (comp != null) {
					comp.Init (data);
				}
			}
		}
	}

	public override void OnClose()
	{
        
	}

    public override void OnCancel()
    {
        base.OnCancel();
    }

    public override void OnUpdate()
    {
    }

    public override Intent Backup()
    {
        Intent it = base.Backup();
        it["DIVISION_RANKING"] = prevRanking;
		it["DIVISION_REWARD"] = prevReward;

        return it;
    }

    private void CreateRankingList()
    {
        // Rows are bound by index when they are shown. Ranks start at 1, so index 0 is shown as
        // rank 1.
        scrollView.Initialization(prevRanking.Count, (item, index) =>
        {
            if (item != null && item.target != null)
            {
                UILeagueClosePopupListItem ruiListItem = item.target.GetComponent<UILeagueClosePopupListItem>();
                if (ruiListItem != null)
                {
                    var itemdata = DivisionLeagueManager.TranslateRankingProfile(index + 1, prevRanking[index]);
                    ruiListItem.InitListItem(itemdata, this, scrollView, index);
                }
            }
        });
    }

    public void OnUserClick(long memberIdx)
    {
        if (scrollView != null)
        {
            // A click counts only when the scroll view has no momentum and no panel is being
            // brought in, so a drag that ends on a row opens nothing.
            if (scrollView.currentMomentum.Equals(Vector3.zero) && !MonoSingleton<UIPanelManager>.instance.isBringing)
            {
                UIPanelManager.ShowProfilePanel(memberIdx);
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
            }
        }
    }

    /// <summary>
    /// The scroll target starts two rows above the player's row. Rank 5 gives index 2, rank 3 gives
    /// 0, and ranks 1 and 2 give 0 and 1. A select index of 0 or more always wins.
    /// </summary>
    private int GetSelectIndex()
    {
        if (prevRanking.MyRank > 2)
        {
            return selectIndex >= 0 ? selectIndex : prevRanking.MyRank - 1 - 2;
        }
        return selectIndex >= 0 ? selectIndex : prevRanking.MyRank - 1;
    }
}

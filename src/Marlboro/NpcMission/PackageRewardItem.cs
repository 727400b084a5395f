using Champion.UI;
using Marlboro.Achievement;
using Marlboro.MatchRound;
using Marlboro.Rewards;
using UnityEngine;

namespace Marlboro.NpcMission
{
	/// <summary>
	/// A reward of an arcade opponent's list: the reward, the medal it is won with (DIAMOND the S win down
	/// to GOLD the B win), the earned mark once the player's best win against the opponent reaches that
	/// medal, and the lock while the opponent is locked.
	/// </summary>
	public class PackageRewardItem : MonoBehaviour
	{
		[SerializeField]
		private UICommonRewardIcon rewardIcon;

		[SerializeField]
		private UIWidgetStyleController rankStyle;

		[SerializeField]
		private GameObject earnedMark;

		[SerializeField]
		private GameObject lockMark;

		public void Set(MatchResultGradeData bestGrade, RewardItem reward, AchievementType rank, bool unlocked)
		{
			if (rewardIcon != null)
			{
				rewardIcon.Init(reward);
			}
			if (rankStyle != null)
			{
				// The medals' looks in order from DIAMOND (the S win) down to GOLD (the B win).
				rankStyle.Select((int)AchievementType.DIAMOND - (int)rank);
			}
			if (earnedMark != null)
			{
				bool earned = bestGrade != null && ArcadeRewardData.GetAchievementTypeFromResultGrade(bestGrade.Grade) >= rank;
				earnedMark.SetActive(earned);
			}
			if (lockMark != null)
			{
				lockMark.SetActive(!unlocked);
			}
		}
	}
}

using System.Collections.Generic;
using Marlboro.Achievement;
using Marlboro.Rewards;
using Marlboro.UserData;

namespace Marlboro.MatchRound
{
	// The arcade NPCs' win rewards: the win achievements (any win, B, A and S wins) of each NPC, gathered
	// once from the achievement table (Init for each), their reward packages, and the best grade the player
	// won against an NPC (kept by the server's play log).
	public static class ArcadeRewardData
	{
		private static readonly Dictionary<int, Dictionary<int, AchievementData>> achievements = new Dictionary<int, Dictionary<int, AchievementData>>();

		public static bool IsInit
		{
			get { return achievements.Count > 0; }
		}

		public static void Init(int npcId, AchievementData data)
		{
			if (data == null)
			{
				return;
			}
			Dictionary<int, AchievementData> byType;
			if (!achievements.TryGetValue(npcId, out byType))
			{
				byType = new Dictionary<int, AchievementData>();
				achievements.Add(npcId, byType);
			}
			byType[(int)data.AchievementType] = data;
		}

		public static AchievementData GetAchievementData(int npcId, int achievementType)
		{
			Dictionary<int, AchievementData> byType;
			AchievementData data;
			if (achievements.TryGetValue(npcId, out byType) && byType.TryGetValue(achievementType, out data))
			{
				return data;
			}
			return null;
		}

		// The rewards of the NPC's win achievement of that kind; null when the NPC has none.
		public static List<RewardItem> GetRewardPackageData(int npcId, int achievementType)
		{
			AchievementData data = GetAchievementData(npcId, achievementType);
			if (data == null || data.reward_package_id == 0)
			{
				return null;
			}
			return RewardTable.Instance.GetPackageItem(data.reward_package_id);
		}

		// The win achievement a grade earns: S (and SS) the S win, A the A win, B the B win, others a win.
		public static AchievementType GetAchievementTypeFromResultGrade(MatchResultGrade grade)
		{
			switch (grade)
			{
				case MatchResultGrade.S:
				case MatchResultGrade.SS:
					return AchievementType.ARCADE_MATCH_S_WIN;
				case MatchResultGrade.A:
					return AchievementType.ARCADE_MATCH_A_WIN;
				case MatchResultGrade.B:
					return AchievementType.ARCADE_MATCH_B_WIN;
				default:
					return AchievementType.ARCADE_MATCH_WIN;
			}
		}

		// The best grade won against the NPC: the grade at the index the play log keeps for it.
		public static MatchResultGradeData GetMatchResultGrade(int npcId)
		{
			if (!PlayLogManager.available)
			{
				return null;
			}
			int index = (int)PlayLogManager.instance.GetValue(PlayLogType.ArcadeWinHighLevelNpc, (short)npcId);
			return MatchResultGradeTable.Instance.GetItem(index);
		}
	}
}

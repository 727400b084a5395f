using System.Collections.Generic;

namespace Marlboro.Achievement
{
	// The achievements and missions by id, the item collections they ask for, and the trophies of the
	// trophy case's tabs.
	public class AchievementTable : Marlboro.Xml.BaseTable<int, AchievementData, AchievementContainer, AchievementTable>
	{
		private readonly Dictionary<int, AchievementCollectData> collections = new Dictionary<int, AchievementCollectData>();
		private readonly Dictionary<int, TrophyData> trophies = new Dictionary<int, TrophyData>();

		protected override void OnLoad(AchievementContainer loaded)
		{
			collections.Clear();
			trophies.Clear();
			base.OnLoad(loaded);
			if (loaded == null)
			{
				return;
			}
			foreach (AchievementCollectData collection in loaded.collections)
			{
				collections[collection.ID] = collection;
			}
			foreach (TrophyData trophy in loaded.trophies)
			{
				trophies[trophy.Tab] = trophy;
			}
		}

		public AchievementCollectData GetItemCollection(int collectionId)
		{
			AchievementCollectData collection;
			collections.TryGetValue(collectionId, out collection);
			return collection;
		}

		public TrophyData GetTrophyData(int tab)
		{
			TrophyData trophy;
			trophies.TryGetValue(tab, out trophy);
			return trophy;
		}

		// The achievements of the trophy case's tab, in id order; null for a tab with none.
		public List<AchievementData> GetTrophyTabAchivList(int tab)
		{
			List<AchievementData> list = FindAll(data => data.Tab == tab && data.missionType == MissionType.ACHIEVEMENT);
			if (list.Count == 0)
			{
				return null;
			}
			list.Sort((a, b) => a.AchievementID.CompareTo(b.AchievementID));
			return list;
		}

		// The achievement that the completed one unlocks; null when it unlocks none.
		public AchievementData GetUnlockedItem(int completedId)
		{
			AchievementData completed = Get(completedId);
			if (completed == null || completed.UnlockID == 0 || completed.UnlockID == completedId)
			{
				return null;
			}
			return Get(completed.UnlockID);
		}
	}
}

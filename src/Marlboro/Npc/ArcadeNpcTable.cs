using System.Collections.Generic;

namespace Marlboro.Npc
{
	// The arcade NPCs by id, and the arcade ladder: the groups by difficulty then id, each group's NPCs
	// in order; the opponents' index is their place on the ladder. Also the NPCs that stand in for
	// online opponents (by style and grade) and the bots.
	public class ArcadeNpcTable : Marlboro.Xml.BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>
	{
		private readonly List<NpcGroupData> groups = new List<NpcGroupData>();
		private readonly List<ArcadeNpcData> opponents = new List<ArcadeNpcData>();
		private readonly Dictionary<int, NpcGroupData> groupOfNpc = new Dictionary<int, NpcGroupData>();
		private readonly List<OnlineNpcData> onlines = new List<OnlineNpcData>();
		private readonly List<OnlineNpcGradeData> onlineGrades = new List<OnlineNpcGradeData>();
		private readonly List<int> bots = new List<int>();
		private NpcGroupData training;

		protected override void OnLoad(ArcadeNpcContainer loaded)
		{
			groups.Clear();
			opponents.Clear();
			groupOfNpc.Clear();
			onlines.Clear();
			onlineGrades.Clear();
			bots.Clear();
			training = null;
			base.OnLoad(loaded);
			if (loaded == null)
			{
				return;
			}

			foreach (NpcGroupData group in loaded.groups)
			{
				if (group.training)
				{
					training = group;
					continue;
				}
				groups.Add(group);
			}
			groups.Sort((a, b) => a.Difficult != b.Difficult ? a.Difficult.CompareTo(b.Difficult) : a.GroupID.CompareTo(b.GroupID));
			foreach (NpcGroupData group in groups)
			{
				foreach (int npcId in group.NpcIdxList)
				{
					ArcadeNpcData npc = Get(npcId);
					if (npc == null || groupOfNpc.ContainsKey(npcId))
					{
						continue;
					}
					groupOfNpc.Add(npcId, group);
					opponents.Add(npc);
				}
			}

			onlines.AddRange(loaded.onlines);
			onlineGrades.AddRange(loaded.onlineGrades);
			onlineGrades.Sort((a, b) => a.levelTotal.CompareTo(b.levelTotal));
			foreach (string part in XmlUtil.Split(loaded.botNpcs))
			{
				int id;
				if (int.TryParse(part, out id) && Items.ContainsKey(id))
				{
					bots.Add(id);
				}
			}
		}

		public int opponentCount
		{
			get { return opponents.Count; }
		}

		public int difficultyMin
		{
			get { return groups.Count > 0 ? groups[0].Difficult : 1; }
		}

		public int difficultyMax
		{
			get { return groups.Count > 0 ? groups[groups.Count - 1].Difficult : 1; }
		}

		// The tutorial's group of opponents (null without one).
		public NpcGroupData trainingGroup
		{
			get { return training; }
		}

		public ArcadeNpcData GetNpcData(int npcId)
		{
			return Get(npcId);
		}

		// The opponent at that place of the ladder; null past its end.
		public ArcadeNpcData GetOpponent(int index)
		{
			return index >= 0 && index < opponents.Count ? opponents[index] : null;
		}

		// The NPC's place on the ladder; -1 for an NPC off the ladder.
		public int GetOpponentIndex(int npcId)
		{
			return opponents.FindIndex(npc => npc.NpcID == npcId);
		}

		public ArcadeNpcData GetNextOpponent(int npcId)
		{
			int index = GetOpponentIndex(npcId);
			return index >= 0 ? GetOpponent(index + 1) : null;
		}

		public ArcadeNpcData GetPrevOpponent(int npcId)
		{
			int index = GetOpponentIndex(npcId);
			return index > 0 ? GetOpponent(index - 1) : null;
		}

		// The group the NPC fights in (the training group for its NPCs); null for an NPC of none.
		public NpcGroupData GetOpponentGroup(int npcId)
		{
			NpcGroupData group;
			if (groupOfNpc.TryGetValue(npcId, out group))
			{
				return group;
			}
			return training != null && System.Array.IndexOf(training.NpcIdxList, npcId) >= 0 ? training : null;
		}

		public int GetGroupCount(int difficulty)
		{
			return groups.FindAll(g => g.Difficult == difficulty).Count;
		}

		public NpcGroupData GetGroupDataByIndex(int difficulty, int index)
		{
			List<NpcGroupData> found = groups.FindAll(g => g.Difficult == difficulty);
			return index >= 0 && index < found.Count ? found[index] : null;
		}

		public bool IsFirstGroup(int difficulty, int groupId)
		{
			NpcGroupData first = GetGroupDataByIndex(difficulty, 0);
			return first != null && first.GroupID == groupId;
		}

		// The group after this one on the ladder; null after the last.
		public NpcGroupData GetNextGroup(int difficulty, int groupId)
		{
			int index = groups.FindIndex(g => g.Difficult == difficulty && g.GroupID == groupId);
			return index >= 0 && index + 1 < groups.Count ? groups[index + 1] : null;
		}

		// The grade of an online opponent of that total stat level: the highest grade it reaches (the
		// first below every grade).
		public int GetOnlineNpcGrade(int levelTotal)
		{
			int grade = onlineGrades.Count > 0 ? onlineGrades[0].grade : 0;
			foreach (OnlineNpcGradeData data in onlineGrades)
			{
				if (data.levelTotal > levelTotal)
				{
					break;
				}
				grade = data.grade;
			}
			return grade;
		}

		// One of the NPCs of the style and grade, at random; the balanced ones of the grade when the style
		// has none; 0 when neither has any.
		public int GetOnlineNpc(NpcAiStyle style, int grade)
		{
			List<int> ids = FindOnline(style, grade);
			if (ids.Count == 0 && style != NpcAiStyle.Balance)
			{
				ids = FindOnline(NpcAiStyle.Balance, grade);
			}
			return ids.Count > 0 ? ids[UnityEngine.Random.Range(0, ids.Count)] : 0;
		}

		private List<int> FindOnline(NpcAiStyle style, int grade)
		{
			List<int> ids = new List<int>();
			foreach (OnlineNpcData data in onlines)
			{
				if (data.style == style && data.grade == grade)
				{
					foreach (int id in data.NpcIds)
					{
						if (Items.ContainsKey(id))
						{
							ids.Add(id);
						}
					}
				}
			}
			return ids;
		}

		// A bot at random; false when the table has none.
		public bool GetRandomBotNpcId(out int npcId)
		{
			npcId = 0;
			if (bots.Count == 0)
			{
				return false;
			}
			npcId = bots[UnityEngine.Random.Range(0, bots.Count)];
			return true;
		}
	}
}

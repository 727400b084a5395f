/*
 * Keeps stat levels in two forms: STAT_LIST, the serialized list, and a dictionary from stat to
 * level that Levels builds from the list on first use. UpdateStat writes to both so they keep
 * agreeing. Count, Keys and GetStatLevel read the dictionary. The indexer returns the list's own
 * entry, or a new level-0 item for a stat that was never trained.
 */
using System;
using System.Collections.Generic;

namespace Marlboro.Stat
{
	// The boxer's trained stats (STAT_LIST, as the server sends them), by stat.
	[Serializable]
	public class StatData
	{
		public List<StatItem> STAT_LIST = new List<StatItem>();

		private Dictionary<StatType, int> levels;

		private Dictionary<StatType, int> Levels
		{
			get
			{
				if (levels == null)
				{
					levels = new Dictionary<StatType, int>();
					if (STAT_LIST != null)
					{
						foreach (StatItem item in STAT_LIST)
						{
							// A stat listed twice keeps its last level.
							levels[item.STAT_ID] = item.STAT_LEVEL;
						}
					}
				}
				return levels;
			}
		}

		public int Count
		{
			get { return Levels.Count; }
		}

		public IEnumerable<StatType> Keys
		{
			// A copy is returned, so UpdateStat(StatData) can walk these keys even when data is
			// this object.
			get { return new List<StatType>(Levels.Keys); }
		}

		// The stat's entry; a stat the boxer hasn't trained reads as level 0.
		public StatItem this[StatType type]
		{
			get
			{
				StatItem kept = (STAT_LIST != null) ? STAT_LIST.Find(s => s.STAT_ID == type) : null;
				return kept ?? new StatItem(type, GetStatLevel(type));
			}
		}

		public int GetStatLevel(StatType type)
		{
			int level;
			return Levels.TryGetValue(type, out level) ? level : 0;
		}

		public void UpdateStat(StatItem item)
		{
			if (item == null)
			{
				return;
			}
			Levels[item.STAT_ID] = item.STAT_LEVEL;
			if (STAT_LIST == null)
			{
				STAT_LIST = new List<StatItem>();
			}
			StatItem kept = STAT_LIST.Find(s => s.STAT_ID == item.STAT_ID);
			if (kept != null)
			{
				kept.STAT_LEVEL = item.STAT_LEVEL;
			}
			else
			{
				// A new item is added, so the caller's item is not shared with the list.
				STAT_LIST.Add(new StatItem(item.STAT_ID, item.STAT_LEVEL));
			}
		}

		public void UpdateStat(StatData data)
		{
			if (data == null)
			{
				return;
			}
			foreach (StatType type in data.Keys)
			{
				UpdateStat(new StatItem(type, data.GetStatLevel(type)));
			}
		}
	}
}

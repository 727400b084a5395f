using System;

namespace Marlboro.Stat
{
	// One trained stat and its level, as the server sends it.
	[Serializable]
	public class StatItem
	{
		public StatType STAT_ID;
		public int STAT_LEVEL;

		public StatItem()
		{
		}

		public StatItem(StatType id, int level)
		{
			STAT_ID = id;
			STAT_LEVEL = level;
		}
	}
}

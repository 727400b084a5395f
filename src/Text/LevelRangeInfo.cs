using System;

namespace Text
{
	// A range of player levels, both bounds inclusive, for which a loading panel may be chosen.
	[Serializable]
	public class LevelRangeInfo
	{
		public int levelMin;
		public int levelMax;
	}
}

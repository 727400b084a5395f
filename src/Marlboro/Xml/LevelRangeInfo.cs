using System;

namespace Marlboro.Xml
{
	// A range of player levels, both ends included (LoadingPanelInfo.levelRangeInfos).
	[Serializable]
	public class LevelRangeInfo
	{
		public int levelMin;
		public int levelMax;
	}
}

using System;

namespace Marlboro.Xml
{
	/// <summary>
	/// A range of player levels, both ends included.
	/// </summary>
	[Serializable]
	public class LevelRangeInfo
	{
		public int levelMin;

		public int levelMax;
	}
}

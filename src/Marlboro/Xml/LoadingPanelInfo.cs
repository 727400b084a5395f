using System;

namespace Marlboro.Xml
{
	/// <summary>
	/// A loading panel the game may show (Constants' list, set in its settings), and the player levels
	/// it is shown for.
	/// </summary>
	[Serializable]
	public class LoadingPanelInfo
	{
		public string panelName;

		public LevelRangeInfo[] levelRangeInfos = new LevelRangeInfo[0];
	}
}

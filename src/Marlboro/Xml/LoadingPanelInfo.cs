using System;

namespace Marlboro.Xml
{
	// A loading panel of the fight's loading screen (Constants._loadingPanelInfos) and the player levels it is
	// shown at: UIInGameLoadingPanel picks at random one whose ranges hold the player's level.
	[Serializable]
	public class LoadingPanelInfo
	{
		public string panelName;
		public LevelRangeInfo[] levelRangeInfos = new LevelRangeInfo[0];
	}
}

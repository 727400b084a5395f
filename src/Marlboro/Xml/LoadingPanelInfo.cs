using System;
using Text;

namespace Marlboro.Xml
{
	// A loading panel of the fight loading screen and the player levels it may be shown at
	// (Constants._loadingPanelInfos; UIInGameLoadingPanel.GetPanelNameByPlayerLevel picks among them).
	[Serializable]
	public class LoadingPanelInfo
	{
		public string panelName;
		public LevelRangeInfo[] levelRangeInfos;
	}
}

using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Tutorial
{
	// An indicator button: <IndicatorItem ID="11" OffScenes="Fight,Replay"/>: the scenes it stays off in.
	public class IndicatorItemData
	{
		[XmlAttribute("ID")] public int ID;
		[XmlAttribute("OffScenes")] public string offScenes;

		private List<string> offSceneList;

		[XmlIgnore]
		public List<string> IndicatorOffSceneList
		{
			get { return offSceneList ?? (offSceneList = TutorialIdList.Parse<string>(offScenes)); }
		}
	}
}

using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Npc
{
	// <ArcadeNpcTable><Npcs><Data .../></Npcs><Groups><Group .../></Groups><Onlines><Online .../></Onlines>
	// <OnlineGrades><OnlineGrade .../></OnlineGrades><BotNpcs>901,902</BotNpcs></ArcadeNpcTable>
	[XmlRoot("ArcadeNpcTable")]
	public class ArcadeNpcContainer
	{
		[XmlList]
		[XmlArray("Npcs"), XmlArrayItem("Data", typeof(ArcadeNpcData))]
		public List<ArcadeNpcData> items = new List<ArcadeNpcData>();

		[XmlArray("Groups"), XmlArrayItem("Group", typeof(NpcGroupData))]
		public List<NpcGroupData> groups = new List<NpcGroupData>();

		[XmlArray("Onlines"), XmlArrayItem("Online", typeof(OnlineNpcData))]
		public List<OnlineNpcData> onlines = new List<OnlineNpcData>();

		[XmlArray("OnlineGrades"), XmlArrayItem("OnlineGrade", typeof(OnlineNpcGradeData))]
		public List<OnlineNpcGradeData> onlineGrades = new List<OnlineNpcGradeData>();

		/// <summary>
		/// NPC ids packed in one string (as 901,902); OnLoad keeps only the parts that parse and
		/// name a loaded NPC.
		/// </summary>
		[XmlElement("BotNpcs")] public string botNpcs;
	}
}

using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Npc
{
	// The NPCs that stand in for an online opponent of a style and grade: <Online Style="Balance" Grade="1"
	// Npcs="901,902"/>; a grade is reached at a total stat level: <OnlineGrade Grade="1" LevelTotal="0"/>.
	// The bots of the winning-experience matches are the rows of style and grade 0 listed as Bot.
	public class OnlineNpcData
	{
		[XmlAttribute("Style")] public NpcAiStyle style;
		[XmlAttribute("Grade")] public int grade;
		[XmlAttribute("Npcs")] public string npcs;

		[XmlIgnore]
		public List<int> NpcIds
		{
			get
			{
				List<int> ids = new List<int>();
				foreach (string part in XmlUtil.Split(npcs))
				{
					int id;
					if (int.TryParse(part, out id))
					{
						ids.Add(id);
					}
				}
				return ids;
			}
		}
	}
}

using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Npc
{
	// A group of arcade opponents: <Group ID="1" Difficulty="1" NameID="Arcade_Group_1" Npcs="101,102,103"
	// Training="false"/>: fought in the order listed, groups of a difficulty in id order. The training
	// group holds the tutorial's opponents and is no part of the ladder.
	public class NpcGroupData
	{
		[XmlAttribute("ID")] public int GroupID;
		[XmlAttribute("Difficulty")] public int Difficult;
		[XmlAttribute("NameID")] public string GroupNameID;
		[XmlAttribute("Npcs")] public string npcs;
		[XmlAttribute("Training")] public bool training;

		private List<int> npcIdxList;

		[XmlIgnore]
		public List<int> NpcIdxList
		{
			get
			{
				if (npcIdxList == null)
				{
					npcIdxList = new List<int>();
					foreach (string part in XmlUtil.Split(npcs))
					{
						int id;
						if (int.TryParse(part, out id))
						{
							npcIdxList.Add(id);
						}
					}
				}
				return npcIdxList;
			}
		}

		[XmlIgnore]
		public int npcCount
		{
			get { return NpcIdxList.Count; }
		}

		// The NPC's stage in the group (1 the first); false, and stage 0, when it isn't in the group.
		public bool GetStageNumber(int npcId, out int stage)
		{
			int index = NpcIdxList.IndexOf(npcId);
			stage = index + 1;
			return index >= 0;
		}
	}
}

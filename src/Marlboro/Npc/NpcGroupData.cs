using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Npc
{
	// A group of arcade opponents: <Group ID="1" Difficulty="1" NameID="Arcade_Group_1" Npcs="101,102,103"
	// Training="false" Stadium="Stage_01"/>: fought in the order listed, groups of a difficulty in id order, in the
	// group's stadium (the background of its fights). The training group holds the tutorial's opponents and is no
	// part of the ladder.
	public class NpcGroupData
	{
		[XmlAttribute("ID")] public int GroupID;
		[XmlAttribute("Difficulty")] public int Difficult;
		[XmlAttribute("NameID")] public string GroupNameID;
		[XmlAttribute("Npcs")] public string npcs;
		[XmlAttribute("Training")] public bool training;
		[XmlAttribute("Stadium")] public string StadiumName;

		private int[] npcIdxList;

		[XmlIgnore]
		public int[] NpcIdxList
		{
			get
			{
				if (npcIdxList == null)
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
					npcIdxList = ids.ToArray();
				}
				return npcIdxList;
			}
		}

		[XmlIgnore]
		public int npcCount
		{
			get { return NpcIdxList.Length; }
		}

		// The NPC's stage in the group (1 the first); false, and stage 0, when it isn't in the group.
		public bool GetStageNumber(int npcId, out int stage)
		{
			int index = System.Array.IndexOf(NpcIdxList, npcId);
			stage = index + 1;
			return index >= 0;
		}
	}
}

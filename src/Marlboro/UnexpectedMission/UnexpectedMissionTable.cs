using System.Collections.Generic;

namespace Marlboro.UnexpectedMission
{
	// The unexpected missions' bonuses by (difficulty group, NPC mission): one NPC mission can bring
	// another bonus in each group.
	public class UnexpectedMissionTable : Marlboro.Xml.BaseTable<KeyValuePair<byte, int>, UnexpectedMissionData, UnexpectedMissionContainer, UnexpectedMissionTable>
	{
		protected override void OnLoad(UnexpectedMissionContainer loaded)
		{
			if (loaded == null)
			{
				return;
			}
			foreach (UnexpectedMissionData data in loaded.items)
			{
				Items[new KeyValuePair<byte, int>(data.DifficultGroup, data.NpcMission_Idx)] = data;
			}
		}
	}
}

namespace Marlboro.NpcMission
{
	// The NPC missions by id.
	public class NpcMissionTable : Marlboro.Xml.BaseTable<int, NpcMissionData, NpcMissionContainer, NpcMissionTable>
	{
		public NpcMissionData GetMissionData(int missionId)
		{
			return Get(missionId);
		}
	}
}

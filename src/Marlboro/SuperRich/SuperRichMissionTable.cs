using System.Collections.Generic;

namespace Marlboro.SuperRich
{
	// The super rich staff mission sets by id, and their missions.
	public class SuperRichMissionTable : Marlboro.Xml.BaseTable<int, SuperRichMissionData, SuperRichMissionContainer, SuperRichMissionTable>
	{
		private readonly List<SuperRichMission> missions = new List<SuperRichMission>();

		protected override void OnLoad(SuperRichMissionContainer loaded)
		{
			missions.Clear();
			base.OnLoad(loaded);
			if (loaded != null)
			{
				missions.AddRange(loaded.missions);
			}
		}

		public SuperRichMissionData GetSuperRichStaffData(int id)
		{
			return Get(id);
		}

		// The missions of the set, in their order.
		public List<SuperRichMission> GetSuperRichMissionList(int staffMissionId)
		{
			List<SuperRichMission> list = missions.FindAll(mission => mission.staffMissionId == staffMissionId);
			list.Sort((a, b) => a.Order.CompareTo(b.Order));
			return list;
		}
	}
}

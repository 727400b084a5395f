using System.Collections.Generic;

namespace MaldivesUnity
{
	/// <summary>
	/// The player's clan skill slots: how many are open and the clan skill in each (0 for an empty slot).
	/// </summary>
	public class ClanSkillSlotItem
	{
		public int OpenSlotCount;
		public int ClanSkillSlot_1;
		public int ClanSkillSlot_2;
		public int ClanSkillSlot_3;

		/// <summary>
		/// The skills of the open slots, in slot order.
		/// </summary>
		public List<int> GetClanSkillSlotList()
		{
			List<int> list = new List<int>();
			int[] slots = new int[] { this.ClanSkillSlot_1, this.ClanSkillSlot_2, this.ClanSkillSlot_3 };
			for (int i = 0; i < slots.Length && i < this.OpenSlotCount; i++)
			{
				list.Add(slots[i]);
			}
			return list;
		}
	}
}

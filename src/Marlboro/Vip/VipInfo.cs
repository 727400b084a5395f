using System;

namespace Marlboro.Vip
{
	// A sponsor as the player has it (VIP_INFO_LIST): the grade reached and the collection count toward the next.
	[Serializable]
	public class VipInfo
	{
		public int vipID;
		public VipGradeType type;
		public int curCount;
		public int maxCount;
		public bool IsEquip;

		public int Vip_ID
		{
			get { return vipID; }
		}

		public VipData data
		{
			get { return VipTable.Instance.Get(vipID); }
		}

		// A grade is unlocked once the sponsor reached it.
		public bool IsUnlock(VipGradeType grade)
		{
			return grade != VipGradeType.VIP_GRADE_NONE && type >= grade;
		}
	}
}

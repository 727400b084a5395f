using System.Collections.Generic;
using Evdebex.Skill;
using MaldivesUnity;
using Marlboro.Clan;
using Marlboro.GameItem;
using Marlboro.Stat;
using Marlboro.SuperRich;
using Marlboro.UserData;
using Marlboro.Vip;

namespace Marlboro.MatchBot
{
	// A boxer to fight as the server sends it (PICKED_NPC_DATA, a group match's users, a replay's players)
	// or as the client writes the player's own: who it is, its stats, skills and their slots, gloves and
	// the slot of the main one, costumes, sponsor, staff, clan skills, league score, what it puts at
	// stake, its super rich slot and how it spends break times.
	public class MatchUserProfile
	{
		public long MemberIdx;
		public string UserName;
		public short UserLevel;
		public string ProfileImgUrl;
		public string IntroMsg;
		public string Country;
		public long SCORE;
		public int AcquirableLeaderScore;
		public long LootableGolds;

		public StatData StatData;
		public List<SkillItem> Skills;
		public List<SkillSlotItem> SkillSlots;
		public List<GearItem> GearItems;
		public GearSlotItem GearSlot;
		public List<InventoryItem> Costumes;
		public VipInfo VipData;
		public List<StaffInfo> staffList;
		public List<ClanSkillItem> ClanSkillList;
		public ClanSkillSlotItem ClanSkillSlot;
		public SuperRichSlot SuperrichSlot;

		public int BreakTimeHpRecoveryCount;
		public int BreakTimeRageCount;

		// The glove it fights with: the glove of its main glove slot, else its first gear.
		public GearItem GetOutfitGear()
		{
			if (GearItems == null || GearItems.Count == 0)
			{
				return null;
			}
			if (GearSlot != null)
			{
				GearItem slotted = GearItems.Find(gear => gear != null && gear.sn == GearSlot.GloveSn);
				if (slotted != null)
				{
					return slotted;
				}
			}
			return GearItems[0];
		}
	}
}

namespace Marlboro.Clan
{
	/// <summary>
	/// What the player defends the clan's stage with in a clan war: three gloves (their serials), four skills
	/// and three clan skills (0 for an empty slot).
	/// </summary>
	public class ClanWarDefenceInfo
	{
		public long GloveSn1;
		public long GloveSn2;
		public long GloveSn3;
		public int SkillId1;
		public int SkillId2;
		public int SkillId3;
		public int SkillId4;
		public int DefenseClanSkillSlot_1;
		public int DefenseClanSkillSlot_2;
		public int DefenseClanSkillSlot_3;
	}
}

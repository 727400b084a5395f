using Marlboro.GameItem;

namespace Marlboro.Clan
{
	/// <summary>
	/// A member's stage in a clan war: the member and clan, the order on the clan's line, how many attacks the
	/// member made, and the clan items the member's defence uses in the first and second round.
	/// </summary>
	public class ClanWarStageInfo
	{
		public long ClanIdx;
		public long MemberIdx;
		public int OrderNo;
		public byte AttackCount;
		public byte MaxAttackCount;
		public eIAPGoodsType DefenceItemType1;
		public eIAPGoodsType DefenceItemType2;

		/// <summary>
		/// The member may still attack in this war.
		/// </summary>
		public bool IsAvailableAttack()
		{
			return this.AttackCount < this.MaxAttackCount;
		}
	}
}

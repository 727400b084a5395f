using System;

namespace Marlboro.Clan
{
	/// <summary>
	/// A clan as the server sends it (CLAN_INFO and the clan lists): its name, notice and mark, its master,
	/// its members' count, its level, points, ranking and the way it takes new members.
	/// </summary>
	public class ClanInfo
	{
		public long ClanIdx;
		public string Name;
		public string Notice;
		public string SymbolMarkId;
		public long MasterMemberIdx;
		public string MasterMembmerName;
		public int MemberCount;
		public int Level;
		public long ClanPoint;
		public int ClanRank;
		public long DonationPoint;
		/// <summary>
		/// True when a request to join is accepted at once; else the master accepts it.
		/// </summary>
		public bool AutoJoin;
		/// <summary>
		/// The star points (leader score) a player needs to join.
		/// </summary>
		public int JoinCondition;
	}
}

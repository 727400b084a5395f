using System;

namespace Marlboro.Clan
{
	/// <summary>
	/// A clan war: the two clans and when it starts and ends (ClanManager.GetClanWarState).
	/// </summary>
	public class ClanWarInfo
	{
		public long WarIdx;
		public long ClanIdx1;
		public long ClanIdx2;
		public DateTime StartDate;
		public DateTime EndDate;
	}
}

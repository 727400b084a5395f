namespace Marlboro.Clan
{
	/// <summary>
	/// A past clan war of the clan's league week: the rival clan and whether the clan won.
	/// </summary>
	public class ClanWarLogInfo
	{
		public long WarIdx;
		public long OpponentClanIdx;
		public bool IsWin;
	}
}

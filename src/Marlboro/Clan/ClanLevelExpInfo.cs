namespace Marlboro.Clan
{
	/// <summary>
	/// A row of the clan level table the game data sends (CLAN_LEVEL_TABLE): the experience a clan needs to
	/// reach the level.
	/// </summary>
	public class ClanLevelExpInfo
	{
		public int Level;
		public long Exp;
	}
}

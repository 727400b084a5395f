namespace Marlboro.Clan
{
	/// <summary>
	/// A fight of a clan war: who attacked whom and who won.
	/// </summary>
	public class ClanWarBattleLogInfo
	{
		public string AttackerMemberName;
		public string TargetMemberName;
		public bool IsWin;
	}
}

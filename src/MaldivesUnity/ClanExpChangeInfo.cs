namespace MaldivesUnity
{
	/// <summary>
	/// How an action changed the clan's experience (CLAN_EXP_INFO, EXP_INFO): the clan's level after it.
	/// </summary>
	public class ClanExpChangeInfo
	{
		public int NewLevel;
	}
}

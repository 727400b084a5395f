namespace Marlboro.Xml.Definitions
{
	// The league fight's table definitions.
	public class LeagueMode
	{
		// The league matches whose settings the league setting rows key.
		public enum LeagueModeType
		{
			Division,
			Ranker,
		}
	}
}

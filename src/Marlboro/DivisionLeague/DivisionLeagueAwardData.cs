using MaldivesUnity.LitJson;

namespace Marlboro.DivisionLeague
{
	// A player awarded at the close of the last league week.
	public class DivisionLeagueAwardData
	{
		[JsonAttrib(Name = "MEMBER_IDX")]
		public long MemberIdx;
	}
}

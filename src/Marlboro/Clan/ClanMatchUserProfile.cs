using Marlboro.MatchBot;

namespace Marlboro.Clan
{
	/// <summary>
	/// The defender chosen in a clan war, as a match opponent, with the clan stage the defender holds.
	/// </summary>
	public class ClanMatchUserProfile : MatchUserProfile
	{
		public long ClanIdx;
	}
}

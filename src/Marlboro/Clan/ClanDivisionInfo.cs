namespace Marlboro.Clan
{
	/// <summary>
	/// The clan league division the clan plays in this week: the division (its grade) and which group of it.
	/// </summary>
	public class ClanDivisionInfo
	{
		public int Division;
		public int DivisionIdx;
	}
}

namespace Marlboro.Clan
{
	/// <summary>
	/// A member's position in the clan (ClanMemberInfo.Position): the higher, the more the member may do.
	/// </summary>
	public enum ClanPositionType : short
	{
		Normal = 1,
		Manager = 2,
		Master = 3
	}
}

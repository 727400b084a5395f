using System.Collections.Generic;

namespace Marlboro.Clan
{
	/// <summary>
	/// Another clan as its profile shows it: the clan and its members.
	/// </summary>
	public class ClanProfileInfo
	{
		public ClanInfo ClanInfo;
		public List<ClanMemberInfo> MemberList;
	}
}

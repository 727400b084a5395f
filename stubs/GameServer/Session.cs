// Stands in for the game's server: a login's session (the SESSION_KEY the client sends with every request),
// alive while requests come within the session time.
using System;

namespace GameServer
{
	public class Session
	{
		public string Key;

		public long MemberIdx;

		public DateTime LastSeen;
	}
}

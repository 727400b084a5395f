using System;

namespace Marlboro.MatchBot
{
	// A staff member hired by a player (STAFF_INFO_LIST, a profile's staff): the staff product, until when
	// it works, whether it is unlocked and whether it came as a bonus.
	public class StaffInfo
	{
		public int id;
		public DateTime expired_datetime;
		public bool unlock;
		public bool bonus;
	}
}

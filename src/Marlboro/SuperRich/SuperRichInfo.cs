using System;

namespace Marlboro.SuperRich
{
	// A super rich item the player owns (SUPERRICH_INFO) and when it was last updated (a staff member works
	// again the day after).
	public class SuperRichInfo
	{
		public int id;
		public DateTime update_date;
	}
}

using System;

namespace Marlboro.Shop
{
	// A CRM (targeted) offer the player was given: until when, and whether and how often it was bought.
	[Serializable]
	public class CRMConditionInfo
	{
		public int crm_id;
		public DateTime expired_date;
		public bool buy;
		public int buy_count;
	}
}

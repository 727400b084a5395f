using System;

namespace Marlboro.Gacha
{
	// The tickets the player holds after an entry took one.
	[Serializable]
	public class GachaTicketHoldingAmount
	{
		public int TicketID;
		public int TicketHoldingAmount;
	}
}

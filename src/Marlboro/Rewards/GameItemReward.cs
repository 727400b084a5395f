using System;

namespace Marlboro.Rewards
{
	// A reward the server granted: the item put in the inventory (InventorySN), its time window, the options of
	// a gear, and the item it replaced when it was converted (OriginalItemId/Value).
	[Serializable]
	public class GameItemReward : RewardItem
	{
		public long InventorySN;
		public DateTime PurchaseTime;
		public TimeSpan UseAllowedTime;

		public int OriginalItemId;
		public int OriginalItemValue;

		public int MainOption_ID;
		public int Option1_ID;
		public int Option1_LvIdx;
		public int Option2_ID;
		public int Option2_LvIdx;
		public int Option3_ID;
		public int Option3_LvIdx;
		public int Option4_ID;
		public int Option4_LvIdx;

		public GameItemReward()
		{
		}

		public GameItemReward(string type, int id, int value) : base(type, id, value)
		{
		}
	}
}

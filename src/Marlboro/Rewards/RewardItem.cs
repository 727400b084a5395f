using System;

namespace Marlboro.Rewards
{
	// One reward: its kind (TYPE: "I" a game item, "E" a box, "B" coins, "H" a coach, ...), the id of what is
	// given and how many. Also a row of a reward package: <Data PackageID=".." Type=".." ID=".." Value=".."/>.
	[Serializable]
	public class RewardItem
	{
		public string TYPE;
		public int ID;
		public int VALUE;

		public RewardItem()
		{
		}

		public RewardItem(string type, int id, int value)
		{
			TYPE = type;
			ID = id;
			VALUE = value;
		}
	}
}

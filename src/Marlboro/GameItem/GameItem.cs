using System;

namespace Marlboro.GameItem
{
	// An item the player owns: its table id and its serial number in the inventory.
	[Serializable]
	public class GameItem
	{
		public int id;
		public long sn;

		// The item's table row (gear, costume, consumable...); null for an id the tables lack.
		public GameItemData GetItemData()
		{
			return GameItemTable.Instance.GetItemData(id);
		}

		public T GetItemData<T>() where T : GameItemData
		{
			return GetItemData() as T;
		}
	}
}

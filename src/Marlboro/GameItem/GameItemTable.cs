using System.Collections.Generic;

namespace Marlboro.GameItem
{
	// All the items, whatever their table: gears, costumes, consumables, gear materials; and the in-app and shop items.
	public class GameItemTable
	{
		// How an item is put on or taken off (the server's equip request).
		public enum GameItemEquipType
		{
			EQUIP = 1,
		}

		private static GameItemTable instance;

		public static GameItemTable Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameItemTable();
				}
				return instance;
			}
		}

		// The top grade of the gloves in the table.
		public int GloveMaxRarity
		{
			get
			{
				int max = 0;
				foreach (GearItemData data in GearItemTable.Items.Values)
				{
					if (data.rarity > max)
					{
						max = data.rarity;
					}
				}
				return max;
			}
		}

		// The row of an item id in whichever table has it; null when none does.
		public GameItemData GetItemData(int itemId)
		{
			GearItemData gear;
			if (GearItemTable.Items.TryGetValue(itemId, out gear))
			{
				return gear;
			}
			CostumeItemData costume;
			if (CostumeItemTable.Items.TryGetValue(itemId, out costume))
			{
				return costume;
			}
			ConsumeItemData consume;
			if (ConsumeItemTable.Items.TryGetValue(itemId, out consume))
			{
				return consume;
			}
			Champion.UI.Gear.GearMaterialData material;
			if (Champion.UI.Gear.GearMaterialTable.Items.TryGetValue(itemId, out material))
			{
				return material;
			}
			return null;
		}

		public GearItemData GetGear(int itemId)
		{
			return GearItemTable.Instance.Get(itemId);
		}

		public List<CostumeItemData> GetCostumeList()
		{
			return new List<CostumeItemData>(CostumeItemTable.Items.Values);
		}

		public ShopItemData GetShopItemData(int productId)
		{
			return ShopItemTable.Instance.Get(productId);
		}

		// The item a shop product sells; null when no item table has one.
		public GameItemData FindItemByProductId(int productId)
		{
			if (productId == 0)
			{
				return null;
			}
			foreach (GearItemData data in GearItemTable.Items.Values)
			{
				if (data.productID == productId) return data;
			}
			foreach (CostumeItemData data in CostumeItemTable.Items.Values)
			{
				if (data.productID == productId) return data;
			}
			foreach (ConsumeItemData data in ConsumeItemTable.Items.Values)
			{
				if (data.productID == productId) return data;
			}
			return null;
		}
	}
}

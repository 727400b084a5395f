namespace Marlboro.GameItem
{
	// The consumables by item id. Which consumables are the dismantle coin and the gift receipt is set in the
	// game custom table (OCOIN_ITEM_ID, GIFT_RECEIPT_ITEM_ID).
	public class ConsumeItemTable : global::BaseTable<int, ConsumeItemData, ConsumeItemContainer, ConsumeItemTable>
	{
		private static int GetCustomId(string name)
		{
			Marlboro.GameCustomData.GameCustomData data = Marlboro.GameCustomData.GameCustomTable.Instance.FindOne(name);
			return data != null ? data.GetInt() : 0;
		}

		public int GetOCointItemID()
		{
			return GetCustomId("OCOIN_ITEM_ID");
		}

		public int GetGiftReceitItemID()
		{
			return GetCustomId("GIFT_RECEIPT_ITEM_ID");
		}
	}
}

namespace Marlboro.ContentsUnlock
{
	// The contents that unlock, by name.
	public class ContentsUnlockTable : Marlboro.Xml.BaseTable<string, ContentsUnlockData, ContentsUnlockContainer, ContentsUnlockTable>
	{
		public ContentsUnlockData GetUnlockData(string contentsName)
		{
			return contentsName != null ? Get(contentsName) : null;
		}

		// The content of the arcade NPC; null when none names it.
		public ContentsUnlockData GetUnlockData(int npcId)
		{
			return FindOne(data => data.NpcID != 0 && data.NpcID == npcId);
		}
	}
}

namespace Marlboro.Box
{
	// The boxes by id.
	public class BoxTable : Marlboro.Xml.BaseTable<int, BoxData, BoxContainer, BoxTable>
	{
		public BoxData GetBoxData(int boxId)
		{
			return Get(boxId);
		}
	}
}

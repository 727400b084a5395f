namespace Marlboro.Box
{
	// The boxes by id.
	public class BoxTable : global::BaseTable<int, BoxData, BoxContainer, BoxTable>
	{
		public BoxData GetBoxData(int boxId)
		{
			return Get(boxId);
		}
	}
}

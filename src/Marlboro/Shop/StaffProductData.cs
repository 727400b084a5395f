namespace Marlboro.Shop
{
	// A hireable staff row (the table's value type).
	public class StaffProductData : StaffProductItem
	{
	}
}

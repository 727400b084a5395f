namespace Marlboro.Shop
{
	// The products the costumes are sold as, by costume item id.
	public class CostumeProductTable : global::BaseTable<int, CostumeProductData, CostumeProductContainer, CostumeProductTable>
	{
	}
}

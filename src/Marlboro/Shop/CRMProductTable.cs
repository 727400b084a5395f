namespace Marlboro.Shop
{
	// The CRM offers by product id.
	public class CRMProductTable : global::BaseTable<int, CRMProductData, CRMProductContainer, CRMProductTable>
	{
		public CRMProductData GetCRMData(int crmId)
		{
			return Get(crmId);
		}
	}
}

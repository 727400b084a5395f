namespace Marlboro.Shop
{
	// The CRM offers by id.
	public class CRMProductTable : Marlboro.Xml.BaseTable<int, CRMProductData, CRMProductContainer, CRMProductTable>
	{
		public CRMProductData GetCRMData(int crmId)
		{
			return Get(crmId);
		}
	}
}

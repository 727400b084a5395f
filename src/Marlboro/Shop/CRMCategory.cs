namespace Marlboro.Shop
{
	// The kinds of CRM (targeted) offers.
	public enum CRMCategory
	{
		CRM_PACKAGE,
		Event,
	}
}

namespace Marlboro.Country
{
	// The countries by code.
	public class CountryTable : global::BaseTable<string, CountryData, CountryContainer, CountryTable>
	{
	}
}

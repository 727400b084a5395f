namespace Marlboro.Country
{
	// The countries by code.
	public class CountryTable : Marlboro.Xml.BaseTable<string, CountryData, CountryContainer, CountryTable>
	{
	}
}

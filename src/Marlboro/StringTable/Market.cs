namespace Marlboro.StringTable
{
	// The store code the status and notice services take ($MARKET$, as a number); the settings asset gives it.
	public enum Market
	{
	}
}

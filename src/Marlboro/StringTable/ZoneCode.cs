namespace Marlboro.StringTable
{
	// The service zone the notice service takes ($ZONE$, as a number).
	public enum ZoneCode
	{
		Korea = 1,
	}
}

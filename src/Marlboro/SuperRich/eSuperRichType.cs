namespace Marlboro.SuperRich
{
	// The kinds of super rich item: houses, vehicles (cars), staff.
	public enum eSuperRichType
	{
		HOUSE = 0,

		VEHICLE = 1,
		Vehicle = VEHICLE,
		car = VEHICLE,

		STAFF = 2,
		Staff = STAFF,
	}
}

using System;

namespace Marlboro.Security
{
	// A directing setting of Constants (rage and super-armour start/end); nothing in the game reads one, so it
	// holds no fields.
	[Serializable]
	public class DirectingData
	{
	}
}

using System;

namespace Marlboro.Security
{
	// The staging of a rage or super-armor start/end (Constants.rageDirecting*, superArmorDirecting*): a tuning slot of
	// the Constants prefab that no code reads yet, so it carries no fields.
	[Serializable]
	public class DirectingData
	{
	}
}

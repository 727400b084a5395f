using System;

namespace Marlboro.Experience
{
	// Something the player has had (PURCHASED_GEARS): its kind and the id of what (a gear's item id).
	[Serializable]
	public class ExperienceData
	{
		public eExperience ExperienceType;
		public int ExperienceSubType;
	}
}

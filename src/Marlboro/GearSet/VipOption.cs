using System.Collections.Generic;

namespace Marlboro.GearSet
{
	// The VIP options a boxer fights with (VipManager.GetVipOption): for each kind, the chance (percent) it
	// comes, the factor it gives and how long it lasts (round seconds).
	public class VipOption
	{
		public class Ability
		{
			public float chance;
			public float value = 1f;
			public float duration;
		}

		private readonly Dictionary<VIPOptionSystem.abilityType, Ability> abilities = new Dictionary<VIPOptionSystem.abilityType, Ability>();

		public void Set(VIPOptionSystem.abilityType type, float chance, float value, float duration)
		{
			abilities[type] = new Ability { chance = chance, value = value, duration = duration };
		}

		// The option of a kind; null when the boxer hasn't it.
		public Ability Get(VIPOptionSystem.abilityType type)
		{
			Ability ability;
			abilities.TryGetValue(type, out ability);
			return ability;
		}
	}
}

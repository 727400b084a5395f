namespace Marlboro.GearSet
{
	/// <summary>
	/// The VIP option a boxer takes into a fight (VipManager.GetVipOption): which ability the boxer's
	/// equipped VIP raises, by how many percent, and the chance in percent that it comes into play for
	/// a round. VIPOptionSystem rolls and applies it.
	/// </summary>
	public class VipOption
	{
		public int vipId;

		public VIPOptionSystem.abilityType abilityType;

		/// <summary>
		/// The raise in percent, over all the VIP's unlocked grades.
		/// </summary>
		public float value;

		/// <summary>
		/// The chance in percent that the option comes into play for a round.
		/// </summary>
		public float triggerRate;

		public VipOption(int vipId, VIPOptionSystem.abilityType abilityType, float value, float triggerRate)
		{
			this.vipId = vipId;
			this.abilityType = abilityType;
			this.value = value;
			this.triggerRate = triggerRate;
		}
	}
}

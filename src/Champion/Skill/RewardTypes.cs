namespace Champion.Skill
{
	/// <summary>
	/// The price and reward type codes of the tables and the server ("C" cash, "G" gold, ...).
	/// </summary>
	public static class RewardTypes
	{
		public const string Cash = "C";

		public static bool IsCash(string priceType)
		{
			return priceType == Cash;
		}
	}
}

namespace Marlboro.GameItem
{
	// The keys of the intent a glove gacha, combine or level-up result is shown with.
	public static class Gacha_IntentParamKeys
	{
		public const string MAIN_GLOVE = "MAIN_GLOVE";
		public const string SUB_GLOVE = "SUB_GLOVE";
		public const string RESULT_GEAR = "RESULT_GEAR";
		public const string EQUIP = "EQUIP";
	}
}

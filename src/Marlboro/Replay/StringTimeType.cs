namespace Marlboro.Replay
{
	// TimeSpan formats of the replay lists.
	public static class StringTimeType
	{
		// Days, hours and minutes: "2:05:17".
		public const string ToMinute = @"d\:hh\:mm";
	}
}

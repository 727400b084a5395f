namespace Marlboro.Achievement
{
	/// <summary>
	/// The tabs of the mission popup, in its order: the daily missions, the other missions, the
	/// summary.
	/// </summary>
	public enum MissionTab
	{
		Daily,
		Other,
		Summary,
	}
}

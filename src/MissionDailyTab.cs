using Marlboro.Achievement;

/// <summary>
/// The mission popup's tab of the daily missions.
/// </summary>
public class MissionDailyTab : UIMissionTab
{
	private static readonly MissionType[] types = { MissionType.DAILY };

	protected override MissionType[] missionTypes
	{
		get { return types; }
	}
}

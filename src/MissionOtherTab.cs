using Marlboro.Achievement;

/// <summary>
/// The mission popup's tab of the other missions: the accumulating and the repeating ones.
/// </summary>
public class MissionOtherTab : UIMissionTab
{
	private static readonly MissionType[] types = { MissionType.ACCUMULATE, MissionType.Repeat, MissionType.CHALLENGE };

	protected override MissionType[] missionTypes
	{
		get { return types; }
	}
}

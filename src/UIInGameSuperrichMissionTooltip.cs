using UnityEngine;

/// <summary>
/// The super-rich staff mission shown during a fight: its text, and (for a counting mission) how
/// far the player is; the mission manager tells it of each change, and it shows the mission
/// succeeded or failed.
/// </summary>
public class UIInGameSuperrichMissionTooltip : MonoBehaviour
{
	[SerializeField]
	private UILabel missionLabel;

	[SerializeField]
	private UILabel countLabel;

	[SerializeField]
	private GameObject succeedMark;

	[SerializeField]
	private GameObject failedMark;

	public void InitMission(string missionName, int missionValue)
	{
		if (missionLabel != null)
		{
			missionLabel.text = missionName ?? string.Empty;
		}
		UpdateMissionInfo(0, missionValue, false, false);
	}

	public void UpdateMissionInfo(int currentValue, int missionValue, bool succeed, bool failed)
	{
		if (countLabel != null)
		{
			countLabel.text = missionValue > 0 ? string.Format("{0}/{1}", Mathf.Min(currentValue, missionValue), missionValue) : string.Empty;
		}
		if (succeedMark != null)
		{
			succeedMark.SetActive(succeed);
		}
		if (failedMark != null)
		{
			failedMark.SetActive(failed && !succeed);
		}
	}
}

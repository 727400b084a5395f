using MaldivesUnity;

/// <summary>
/// A task trigger that has fired already: the task runs as soon as it is its turn.
/// </summary>
public class ImmediateTrigger : SerailTaskTrigger
{
	public override bool IsTriggered()
	{
		return true;
	}
}

namespace Marlboro.Replay
{
	// One recorded event: the boxer (its member idx), what happened, its parameters (comma-separated
	// text) and the round time it happened at.
	public class ReplayEvent
	{
		public long ActionPlayer;
		public ACTION_TYPE ActionType;
		public string ActionParam = string.Empty;
		public float FireTime;

		public ReplayEvent()
		{
		}

		public ReplayEvent(long actionPlayer, ACTION_TYPE actionType, string actionParam, float fireTime)
		{
			ActionPlayer = actionPlayer;
			ActionType = actionType;
			ActionParam = actionParam ?? string.Empty;
			FireTime = fireTime;
		}
	}
}

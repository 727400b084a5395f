namespace Marlboro.Scheduler
{
	// Where a scheduled period stands, as the clan screen starts watching it.
	public enum eScheduleState
	{
		Starting,
	}
}

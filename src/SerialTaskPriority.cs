/// <summary>
/// The order of SerialTaskManager's tasks: the higher runs first.
/// </summary>
public static class SerialTaskPriority
{
	public const int Default = 0;

	public const int StampPopup = 10;

	public const int ShowToast = 100;
}

namespace Champion
{
	/// <summary>
	/// The state a screen part keeps when the game leaves a scene, given back to it (Restore) when the
	/// player returns to that scene with Back. Each IBackupable knows its own kind of backup.
	/// </summary>
	public interface IBackup
	{
	}
}

namespace Champion
{
	/// <summary>
	/// A part of the game (the mode, the UI) whose state GameSceneManager saves with each scene it
	/// leaves and restores when Back returns to that scene.
	/// </summary>
	public interface IBackupable
	{
		IBackup Backup();

		void Restore(IBackup backup);
	}
}

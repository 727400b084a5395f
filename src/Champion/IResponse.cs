namespace Champion
{
	/// <summary>
	/// Something the player waits for: a server request (MaldivesWWW) or a screen that is busy with
	/// one. UIWaitResponse blocks input while any is registered.
	/// </summary>
	public interface IResponse
	{
	}
}

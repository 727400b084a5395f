namespace Champion
{
	/// <summary>
	/// Something that can take the back key (or a back request). The back handlers are asked in
	/// turn (UIManager, GameModeManager, GameManager); the first that returns true has used it.
	/// </summary>
	public interface IBackable
	{
		bool Back();
	}
}

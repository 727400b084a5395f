namespace Champion
{
	/// <summary>
	/// A part of a boxer's AI tuned by the player's recorded play (how often they evade, cancel,
	/// which attacks they choose): Set takes the play data, Reset goes back to the defaults.
	/// </summary>
	public interface IPlayDataSet
	{
		void Set(Marlboro.UserData.GamePlayData data);

		void Reset();
	}
}

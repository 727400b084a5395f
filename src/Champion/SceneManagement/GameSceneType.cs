namespace Champion.SceneManagement
{
	/// <summary>
	/// Logical scenes the code goes to by value (GameManager.Goto(GameSceneType)); the enum name is
	/// the scene's name in GameSceneTable.
	/// </summary>
	public enum GameSceneType
	{
		Arcade,
		ClanMainMode,
		LeagueFightMode,
		LeaguePlayerSearch,
		PromoterMatchFightMode,
		Revenge,
		SkillEnterMode,
		Staff,
	}
}

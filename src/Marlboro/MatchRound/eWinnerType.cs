namespace Marlboro.MatchRound
{
	// Who won a match, as the result request reports it (the services name the sides in several
	// ways; each side is one member). Surrended: the player gave up.
	public enum eWinnerType
	{
		Draw = 0,

		Player = 1,
		PLAYER = Player,
		PlayerWin = Player,

		Enemy = 2,
		ENEMY = Enemy,
		EnemyWin = Enemy,
		Npc = Enemy,

		Surrended = 3,
	}
}

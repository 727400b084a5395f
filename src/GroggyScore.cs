// A boxer's groggy record in a game, kept in its GameResultAttribute: whether it landed a blow on a groggy
// opponent (success) and whether it took one while groggy itself (defence failed). GameManager moves it on each
// hit on a groggy boxer: the hitter Groggy -> Weakness, Neutral -> Defeat; the target Groggy -> Neutral,
// Weakness -> Defeat. The score names read it as points: Get_3 both parts earned (a full groggy score), Get_1 the
// success alone, Get_2 (Miss) the defence alone (half each), Neutral none.
public enum GroggyScore
{
	// Neither landed on a groggy opponent nor hit while groggy.
	Groggy = 0,
	// Landed on a groggy opponent, never hit while groggy.
	Weakness = 1,
	// Hit while groggy, never landed on a groggy opponent.
	Neutral = 2,
	// Both.
	Defeat = 3,

	Get_1 = Defeat,
	Get_2 = Groggy,
	Get_3 = Weakness,
	Miss = Groggy,
}

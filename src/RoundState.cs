// Where a round is (RoundSystem): the boxers get ready, the round number is shown, "Fight" is shown, the round
// runs, it is paused by a knock-down, it is over.
public enum RoundState
{
	Invalid = 0,
	PlayerReady,
	RoundCountNotify,
	RoundFightNotify,
	Rounding,
	RoundPaused,
	RoundEnd,
}

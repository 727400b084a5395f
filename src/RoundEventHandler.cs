// A part of the fight told of the rounds: FightMode sends these through EventDelegateManager (and OnStartGame,
// OnEndGame of the game, as a MatchEventHandler); a Character passes them on to its components.
public interface RoundEventHandler : MatchEventHandler
{
	void OnRoundStart();
	void OnRoundEnd();
	void OnRoundResumeAfterDown();
}

namespace Marlboro.Replay
{
	// The kinds of event a match replay records (a replay event's ActionType).
	public enum ACTION_TYPE
	{
		ATTACK,
		ATTACK_ACCURACY,
		BATTLE_HIT_OUT,
		BEGIN_ATTACK,
		BLOCK,
		Boxer_Down,
		BreakTimeUIEnd,
		BreakTimeUIuISelect,
		// What the sync system takes a mega punch's hits from: the hit results the fight records (RESULT_STATE).
		COUNTER_ATTACK = RESULT_STATE,
		CUSTOM_ATTACK = 9,
		END_ROUND,
		EVADE,
		EVADE_GUARD,
		// What the sync system plays a break, a round's end and the fight's result up to: the events the fight
		// records for them.
		GAME_BREAKTIME = BreakTimeUIEnd,
		GAME_ROUNDEND = END_ROUND,
		GroggyStateEnd = 15,
		GroggyTargetEffect,
		IN_OUT_CLINCH_STATE,
		MEGAPUNCH_END,
		MEGAPUNCH_START,
		// What the sync system plays a mega punch's events up to: its end, the fight records it for the one that threw it.
		MEGA_PUNCH = MEGAPUNCH_END,
		RESULT_GAME = ROUND_RESULT,
		RESULT_STATE = 22,
		ROUND_RESULT,
		SHOW_COMBO_DOWN,
		SKILL_EXECUTE,
		STAT_UPDATE,
		WAKE_UP,
		down,
		downcount,
		standup,
	}
}

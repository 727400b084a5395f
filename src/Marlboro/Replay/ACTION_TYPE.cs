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
		COUNTER_ATTACK,
		CUSTOM_ATTACK,
		END_ROUND,
		EVADE,
		EVADE_GUARD,
		GAME_BREAKTIME,
		GAME_ROUNDEND,
		GroggyStateEnd,
		GroggyTargetEffect,
		IN_OUT_CLINCH_STATE,
		MEGAPUNCH_END,
		MEGAPUNCH_START,
		MEGA_PUNCH,
		RESULT_GAME,
		RESULT_STATE,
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

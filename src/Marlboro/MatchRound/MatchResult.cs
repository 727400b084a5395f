using System.Collections.Generic;
using MaldivesUnity.LitJson;
using Marlboro.Rewards;

namespace Marlboro.MatchRound
{
	// The server's result of a match (MATCH_RESULT): the scores it gave (offense, defense, entertainer,
	// their maxima and parts), the damage dealt, the experience and gold acquired, the player's level
	// change, and the rewards: of the level up, of the winning bonus (and its roulette), of a mission's
	// first clear.
	public class MatchResult
	{
		public float TOTAL_ACQUIRE_SCORE;
		public float MAX_ACQUISITION_SCORE;
		public float GAME_RESULT_SCORE;
		public float TOTAL_OFFENSE_SCORE;
		public float MAX_OFFENSE_SCORE;
		public float TOTAL_DEFENSE_SCORE;
		public float MAX_DEFENSE_SCORE;
		public float TOTAL_ENTERTAINER_SCORE;
		public float MAX_ENTERTAINER_SCORE;
		public float WIN_TIME_SCORE;
		public float MEGA_PUNCH_SCORE;
		public float GAIN_INITIATIVE_SCORE;
		public float GROGGY_SCORE;
		public float COUNTER_DAMAGE_MANAGEMENT_LEVEL;
		public float COMBO_DAMAGE_MANAGEMENT_LEVEL;
		public float DAMAGE_TO_ENEMY;
		public float COUNTER_DAMAGE_TO_ENEMY;
		public float COMBO_DAMAGE_TO_ENEMY;
		public float REMAIN_PLAYER_HP;

		public long ACQUIRE_EXP;
		public long MAX_ACQUISITION_EXP;
		public long ACQUIRE_GOLD;
		public long MAX_ACQUISITION_GOLD;

		public LevelUpResult LEVELUP_RESULT;

		[JsonAttrib(Name = "LEVELUP_REWARD")]
		public List<GameItemReward> levelupReward;

		[JsonAttrib(Name = "WINNING_BONUS_REWARD")]
		public GameItemReward winningBonusReward;

		public List<GameItemReward> WINNING_BONUS_REWARD_TABLE;
		public int WINNING_BONUS_ROOT_ID;
		public int WINNING_BONUS_GROUP;

		public RewardItem MISSION_CLEAR_REWARD;

		// Not the server's: the round time the fight was played, kept with the result by the client
		// (MatchService.RequestGameResult).
		public long PlayedRoundTime;
	}
}

namespace Marlboro.MatchRound
{
	// The kinds of match, as the game manager keeps the current one and sends it (as a number) with the
	// requests that ask for it. The code names one mode in several ways (the arcade fight mode sets
	// MT_ARCADE where the result screen and the achievements test ARCADE, the league search sets League
	// where the achievements count CHALLENGER and the result screen shows CRUSADE's rewards, ...); those
	// names are one member each.
	public enum MatchType
	{
		NONE = 0,
		None = NONE,
		UNDEFIEND = NONE,

		ARCADE = 1,
		MT_ARCADE = ARCADE,
		DC_NORMAL = ARCADE,
		// The opponent cards show an NPC for the story's and the event league's fights.
		PVE_NEWBIE = ARCADE,

		LEAGUE = 2,
		League = LEAGUE,
		CHALLENGER = LEAGUE,
		PVP_LEAGUE = LEAGUE,
		// The result screen's league rewards: gold, box, winning points, the staff mission.
		CRUSADE = LEAGUE,
		// The AP a fight needs (ConditionSystem): the challenge (league) fight's.
		COOP = LEAGUE,

		REVENGE = 3,
		AVENGE = REVENGE,

		RANKER = 4,
		RankerBoard = RANKER,
		RANK = RANKER,
		PVP_RANK = RANKER,

		SOCIAL = 5,
		SocialMatch = SOCIAL,
		PVP_SNS = SOCIAL,

		CLAN_MATCH = 6,
		MT_CLAN_MATCH = CLAN_MATCH,
		PVP_CLAN_WAR = CLAN_MATCH,

		GROUP = 7,
		MT_GROUP_MATCH = GROUP,

		EVENT_LEAGUE = 8,
		EVENTLEAGUE = EVENT_LEAGUE,
		PVE_CHAMPION = EVENT_LEAGUE,
		// What an event league fight needs (ConditionSystem): the tickets it takes.
		SPECIAL = EVENT_LEAGUE,
		// The result screen shows the event league's result (its level and EXP) in its PVP branch.
		PVP = EVENT_LEAGUE,

		PromoterMatch = 9,

		REPLAY = 10,
		Replay = REPLAY,
		REPLAYING = REPLAY,
		// The opponent cards show the replay's recorded boxers.
		PVP_RVG = REPLAY,
		// The round panel's replay controls (speed, capture, report, replay again) and its replay opponent.
		MatchHack = REPLAY,

		PHOTO = 11,
		Photo = PHOTO,
		PhotoMatch = PHOTO,

		TUTORIAL = 12,
		Tutorial = TUTORIAL,

		InGameTutorialSelect = 13,
		Mission = 14,
		CHALLENGE = 15,
		DAILY = 17,
		DEFENSE = 18,
		EXHIBITION = 19,
		HEIST = 21,
		PlayGround = 24,
		AutoMatch = 25,
		Offline = 26,
		PVE_REGULAR = 29,
		PVE_TRAINING = 30,
	}
}

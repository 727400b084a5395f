namespace Marlboro.MatchRound
{
	// A league (challenger) or group match: also the gold that could be looted, and the unexpected
	// mission that ran (its difficulty group and NPC mission; 0 and 1000 when none).
	public class ChallengerMatchAnalytics : PvpMatchAnalytics
	{
		public long LootableGolds;
		public byte UnexpectedMissionGroup;
		public int NpcMissionIdx;
	}
}

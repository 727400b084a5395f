namespace Marlboro.MatchBot
{
	// A boxer made from another player's match profile (ReplayService.MakeCharacterData): the profile's stats,
	// costumes, gear, skills and VIP, fought by the AI. It is that player's data as a PcCharacterData holds it.
	public class BotCharacterData : PcCharacterData
	{
	}
}

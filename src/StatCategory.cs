// The groups the match preview compares two boxers' stats by (OpponentCompare.GetStatList); the name also picks
// the group's title string (Scene_MatchReady_Title_<name>).
public enum StatCategory
{
	Total = 0,
	Jab,
	Hook,
	Uppercut,
	Defense,
	JabResist,
	HookResist,
	UppercutResist,
}

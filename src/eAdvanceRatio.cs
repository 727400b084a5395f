// How a stat compares with the opponent's (UIOpponentStatListItem): equal, a little or a lot higher (Climb, Soar),
// a little or a lot lower (Slump, Sink). The name picks the arrow sprite (arrow_<name>).
public enum eAdvanceRatio
{
	Equal = 0,
	Climb,
	Soar,
	Slump,
	Sink,
}

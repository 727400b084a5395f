/// <summary>
/// How one boxer's stat compares with the other's: far above (Soar), above (Climb), even (Equal),
/// below (Slump) or far below (Sink). Its name picks the arrow image (arrow_Soar...).
/// </summary>
public enum eAdvanceRatio
{
	Equal = 0,
	Soar,
	Climb,
	Slump,
	Sink,
}

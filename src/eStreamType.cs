/// <summary>
/// What a file of FileStreamSystem holds: the division ranking kept between runs (RANKING, a file of
/// its own) or anything else (DEFAULT).
/// </summary>
public enum eStreamType
{
	DEFAULT = 0,
	RANKING = 1,
}

// The kinds of data FileStreamSystem keeps in a local file (each has its own file name).
public enum eStreamType
{
	RANKING = 0,
}

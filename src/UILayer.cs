/// <summary>
/// Where a full-screen sequence effect (a fade) draws among the GUI: the value is its GUI depth,
/// lower drawing on top.
/// </summary>
public enum UILayer
{
	Front = -1000,
	Background = 1000,
}

/// <summary>
/// Describes a popup request: the prefab name, optional intent data, and whether the dimmed
/// background is shown. A null or empty name fails CheckInfo.
/// </summary>
public class PopupInfo
{
	private string _name;

	private Intent _it;

	private bool _showBackground;

	public string Name => _name;

	public Intent IntentData => _it;

	public bool ShowBackground => _showBackground;

	public PopupInfo(string name, Intent it = null, bool showbackground = true)
	{
		_name = name;
		_it = it;
		_showBackground = showbackground;
	}

	public bool CheckInfo()
	{
		if (string.IsNullOrEmpty(_name))
		{
			return false;
		}
		return true;
	}
}

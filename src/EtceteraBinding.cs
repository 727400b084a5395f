/// <summary>
/// Returns an empty language string and shows no alert, ignoring every argument.
/// </summary>
public class EtceteraBinding
{
	public static string getCurrentLanguage()
	{
		return string.Empty;
	}

	public static void showAlertWithTitleMessageAndButtons( string title, string message, string[] buttons )
	{}
}

namespace Marlboro
{
	/// <summary>
	/// A component whose custom inspector shows it as the game will (a label filled from its string
	/// id): the inspector has it refresh what it shows from its settings.
	/// </summary>
	public interface CustomInspectorHelper
	{
		void DoRefresh();
	}
}

using Champion.UI;

namespace Champion
{
	/// <summary>
	/// A named look of a UICustomButton (its colours per state); Apply gives the button that look and
	/// IsEquals tells whether the button already has it.
	/// </summary>
	public interface IButtonStyle
	{
		string Key { get; }

		void Apply(UICustomButton button);

		bool IsEquals(UICustomButton button);
	}
}

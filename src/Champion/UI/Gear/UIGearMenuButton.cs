using UnityEngine;

namespace Champion.UI.Gear
{
	/// <summary>
	/// A tab button of the gear screen (glove, armor, VIP): the screen lights the chosen one's
	/// background and writes each one's label.
	/// </summary>
	public class UIGearMenuButton : MonoBehaviour
	{
		public GameObject _background;

		public UILabel _label;
	}
}

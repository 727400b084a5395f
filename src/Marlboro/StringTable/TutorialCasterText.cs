using UnityEngine;

namespace Marlboro.StringTable
{
	// The caster's line on a tutorial speech box: the tutorial steps write the text of a string id into its label.
	public class TutorialCasterText : MonoBehaviour
	{
		public UILabel text;
	}
}

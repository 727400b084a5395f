using UnityEngine;

namespace Marlboro.StringTable
{
	// The caster's speech box of a tutorial step: its label, whose text the tutorial sets from a string id
	// (IntroTutorialManager / AttachOutGameTutorialUI.SetCasterTextObject).
	public class TutorialCasterText : MonoBehaviour
	{
		public UILabel text;
	}
}

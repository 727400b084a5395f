/*
 * On wake, hands this object's BoxCollider to the intro tutorial manager so it is toggled with the
 * other round panel buttons; objects without a BoxCollider are skipped.
 */
using UnityEngine;

public class AddTutorialUIButton : MonoBehaviour
{

	void Awake ()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider != null)
        {
            MonoSingleton<IntroTutorialManager>.instance.AddTutorialRoundPanelButton(collider);
        }
	}
}

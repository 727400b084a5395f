/*
 * On wake, passes this object's UIGearUpgradePanel to the out-game tutorial manager, if that
 * manager exists, so tutorials can reach the panel.
 */
using UnityEngine;

public class CheckOutGameTutorialGearUpgradePanel : MonoBehaviour
{
	public CheckOutGameTutorialGearUpgradePanel()
    {

    }

	// Use this for initialization
	void Awake ()
    {
        if (MonoSingleton<OutGameTutorialManager>.instance != null)
        {
            MonoSingleton<OutGameTutorialManager>.instance.SetGearUpgradePanel(gameObject.GetComponent<UIGearUpgradePanel>());
        }
	}

}

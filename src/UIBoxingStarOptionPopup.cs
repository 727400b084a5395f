using UnityEngine;

/// <summary>
/// The options popup ("OptionPopup"): its tabs are the game options (UIBoxingStarGameOptionTab: sound,
/// music, vibration, language and the account), the push notifications (UIBoxingStarNotificationOptionTab)
/// and the support (UIBoxingStarSupportTab). Each tab button (UITabButton) sends OnClickTab with itself,
/// its tabID being the index of its tab.
/// </summary>
public class UIBoxingStarOptionPopup : UITabPopupActivity
{
	public void OnClickTab(GameObject button)
	{
		UITabButton tabButton = (button != null) ? button.GetComponent<UITabButton>() : null;
		if (tabButton == null || tabButton.tabID < 0 || tabButton.tabID >= tabCount)
		{
			return;
		}
		SetTab(tabButton.tabID, null);
	}
}

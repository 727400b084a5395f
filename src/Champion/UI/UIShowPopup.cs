using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// A button that opens a popup by its name (UIPopupUtil.ShowPopup), as UIChangeScene changes the scene:
	/// the view sets the popup's name and the button's onClick calls Execute.
	/// </summary>
	[RequireComponent(typeof(UIButton))]
	public class UIShowPopup : MonoBehaviour
	{
		[SerializeField] private string popupName;
		[SerializeField] private bool showBackground = true;

		void Execute()
		{
			if (string.IsNullOrEmpty(popupName))
			{
				return;
			}
			UIPopupUtil.ShowPopup(popupName, null, showBackground);
		}
	}
}

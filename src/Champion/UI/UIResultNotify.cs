using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// A notice on the match result screen (no star reward, a rule of the arcade): SetUI shows it
	/// with its text and icon sprite, or hides it.
	/// </summary>
	public class UIResultNotify : MonoBehaviour
	{
		[SerializeField]
		private UILabel label;

		[SerializeField]
		private UISprite icon;

		public void SetUI(bool show, string text, string spriteName)
		{
			gameObject.SetActive(show);
			if (!show)
			{
				return;
			}
			if (label != null)
			{
				label.text = text ?? string.Empty;
			}
			if (icon != null)
			{
				bool hasIcon = !string.IsNullOrEmpty(spriteName);
				icon.gameObject.SetActive(hasIcon);
				if (hasIcon)
				{
					icon.spriteName = spriteName;
				}
			}
		}
	}
}

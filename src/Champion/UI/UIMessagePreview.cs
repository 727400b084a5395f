using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The chat button of the top menu (the scenes whose ChatButton is set show it; the menu plays
	/// its tween when it appears). A tap opens the clan chat.
	/// </summary>
	public class UIMessagePreview : MonoBehaviour
	{
		[SerializeField]
		private string chatSceneName = "ClanMainMode";

		void OnClick()
		{
			if (MonoSingleton<GameManager>.available && !string.IsNullOrEmpty(chatSceneName))
			{
				MonoSingleton<GameManager>.instance.Goto(chatSceneName);
			}
		}
	}
}

using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The auto-play switch of the fight screen: its toggle shows whether the fight plays itself
	/// (GameManager.autoMode) and a tap switches it, where the current fight allows it. The round
	/// panel shows or hides it (show) and Init brings it up to date at the start of a fight.
	/// </summary>
	public class UIInGameAutoMode : MonoBehaviour
	{
		[SerializeField]
		private UIToggle toggle;

		[SerializeField]
		private GameObject lockMark;

		public bool show
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		public void Init()
		{
			Refresh();
		}

		void OnEnable()
		{
			Refresh();
		}

		/// <summary>
		/// Sent to the round panel when the auto mode changes.
		/// </summary>
		void OnAutoModeChange()
		{
			Refresh();
		}

		void OnClick()
		{
			if (!MonoSingleton<GameManager>.available)
			{
				return;
			}
			GameManager game = MonoSingleton<GameManager>.instance;
			if (!game.CanAutoMode())
			{
				Refresh();
				return;
			}
			game.ToggleAutoMode();
			Refresh();
		}

		private void Refresh()
		{
			bool on = GameManager.autoMode;
			if (toggle != null && toggle.value != on)
			{
				toggle.value = on;
			}
			if (lockMark != null)
			{
				bool can = MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CanAutoMode();
				lockMark.SetActive(!can);
			}
		}
	}
}

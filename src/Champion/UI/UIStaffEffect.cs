using System;
using Marlboro.Shop;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// Shows whether one of the player's staff bonuses is working (the reward box's time-cut bonus):
	/// its mark is on while the staff is active, and the callback given to Init runs whenever that
	/// changes (the staff hired or expired while the screen is open), so the screen can show the
	/// new amounts.
	/// </summary>
	public class UIStaffEffect : MonoBehaviour
	{
		[SerializeField]
		private StaffOptionType staffType = StaffOptionType.TIMEBOXSPEEDDOWN;

		[SerializeField]
		private GameObject activeMark;

		[SerializeField]
		private GameObject inactiveMark;

		private Action onChanged;

		private bool active;

		public void Init(Action onStaffChanged)
		{
			onChanged = onStaffChanged;
			active = IsActive();
			Show();
			CancelInvoke("Check");
			InvokeRepeating("Check", 1f, 1f);
		}

		void OnDisable()
		{
			CancelInvoke("Check");
		}

		private void Check()
		{
			bool now = IsActive();
			if (now == active)
			{
				return;
			}
			active = now;
			Show();
			if (onChanged != null)
			{
				onChanged();
			}
		}

		private bool IsActive()
		{
			return MonoSingleton<StaffManager>.available && MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(staffType);
		}

		private void Show()
		{
			if (activeMark != null)
			{
				activeMark.SetActive(active);
			}
			if (inactiveMark != null)
			{
				inactiveMark.SetActive(!active);
			}
		}
	}
}

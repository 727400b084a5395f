using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// A button that can be disabled with a reason: SetDisable gives it the disabled look but keeps
	/// it touchable, and a tap on it shows the reason as a toast instead of running onClick (so the
	/// player learns why, e.g. a mode still locked). Setting isEnabled clears the reason: false is
	/// the plain disabled button (its collider off), true the working one.
	/// </summary>
	public class UICustomButton : UIButton
	{
		private bool disabledWithReason;

		private string disableReason;

		public override bool isEnabled
		{
			get
			{
				return !disabledWithReason && base.isEnabled;
			}
			set
			{
				if (disabledWithReason)
				{
					disabledWithReason = false;
					disableReason = null;
					SetCollider(value);
					SetState(value ? State.Normal : State.Disabled, false);
					return;
				}
				base.isEnabled = value;
			}
		}

		/// <summary>
		/// The reason a tap shows while the button is disabled with a reason (null for none).
		/// </summary>
		public string disableMessage
		{
			get { return disabledWithReason ? disableReason : null; }
		}

		/// <summary>
		/// Disables the button with a reason: it looks disabled and a tap shows the reason (nothing
		/// for a null or empty one).
		/// </summary>
		public void SetDisable(string reason)
		{
			disabledWithReason = true;
			disableReason = reason;
			SetCollider(true);
			SetState(State.Disabled, true);
		}

		/// <summary>
		/// SetDisable with the string-table text of the id.
		/// </summary>
		public void SetDisableStringID(string stringId)
		{
			string reason = null;
			if (!string.IsNullOrEmpty(stringId) && Marlboro.StringTable.StringTable.Instance.IsExist(stringId))
			{
				reason = Marlboro.StringTable.StringTable.Instance.GetItem(stringId);
			}
			SetDisable(reason);
		}

		private void SetCollider(bool on)
		{
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = on;
				enabled = true;
			}
			else
			{
				enabled = on;
			}
		}

		protected override void OnClick()
		{
			if (disabledWithReason)
			{
				if (!string.IsNullOrEmpty(disableReason))
				{
					Toast.Create(disableReason).Show();
				}
				return;
			}
			base.OnClick();
		}
	}
}

using System;

namespace Champion
{
	/// <summary>
	/// What to do once the player answered a permission request: the granted or the denied
	/// permission's name is passed on.
	/// </summary>
	public class AndroidPermissionCallback
	{
		private readonly Action<string> onGranted;
		private readonly Action<string> onDenied;

		public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied)
		{
			this.onGranted = onGranted;
			this.onDenied = onDenied;
		}

		public void OnPermissionGranted(string permissionName)
		{
			if (onGranted != null)
			{
				onGranted(permissionName);
			}
		}

		public void OnPermissionDenied(string permissionName)
		{
			if (onDenied != null)
			{
				onDenied(permissionName);
			}
		}
	}
}

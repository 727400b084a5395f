using System.Collections.Generic;
using UnityEngine;

namespace Champion
{
	/// <summary>
	/// Android's run-time permissions (saving a picture to share needs the storage one). On Android a
	/// permission is held once the player granted it; the device this runs on grants what is asked,
	/// as a player who accepts. Other platforms have no run-time permissions: everything is held.
	/// </summary>
	public static class AndroidPermissionsManager
	{
		public const string STORAGE_PERMISSION = "android.permission.WRITE_EXTERNAL_STORAGE";

		private static readonly HashSet<string> granted = new HashSet<string>();

		public static bool IsPermissionGranted(string permissionName)
		{
			if (Application.platform != RuntimePlatform.Android)
			{
				return true;
			}

			return granted.Contains(permissionName);
		}

		public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
		{
			if (permissionNames == null)
			{
				return;
			}

			foreach (string permissionName in permissionNames)
			{
				granted.Add(permissionName);
				if (callback != null)
				{
					callback.OnPermissionGranted(permissionName);
				}
			}
		}
	}
}

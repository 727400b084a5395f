/*
 * Holds named camera and character placements set in the inspector and applies one on demand.
 * Start or RefreshCameraModeList copies the list into a name-keyed dictionary. ApplyCameraMode
 * then moves the player, enemy and main camera and sets GameRootBase flags from the chosen entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One serialized preset. usePlayer and useEnemy decide whether the matching character placement is
/// applied.
/// </summary>
[System.Serializable]
public class CameraModeInfo
{
	public string name;
	public bool usePlayer;
	public Vector3 playerPosition;
	public Vector3 playerRotation;
	public bool useEnemy;
	public Vector3 enemyPosition;
	public Vector3 enemyRotation;
	public Vector3 cameraPosition;
	public Vector3 cameraRotation;
	public Vector3 cameraScale = Vector3.one;
	public Vector3 mainCameraPos;
	public float fov = 40f;
	public bool useAnchorRotateCamera;
	public bool useDepthOfField;
	public bool useFollowing;
}

public class CameraMode : MonoBehaviour
{
	public string defaultCameraModeName;

	public CameraModeInfo[] cameraModeList = new CameraModeInfo[0];
	/// <summary>
	/// Filled from cameraModeList. Dictionary.Add throws on a duplicate key, so every name in the
	/// list must be unique.
	/// </summary>
	public Dictionary<string, CameraModeInfo> cameraModes = new Dictionary<string, CameraModeInfo>();

	private void Start ()
	{
		if (cameraModeList != null && cameraModeList.Length > 0)
		{
			foreach (CameraModeInfo c in cameraModeList)
			{
				cameraModes.Add (c.name, c);
			}
		}
	}

	/// <summary>
	/// Clears and rebuilds the lookup so edits to cameraModeList take effect, then applies the
	/// given mode.
	/// </summary>
	public void RefreshCameraModeList(string modeName)
	{
		cameraModes.Clear();
		if (cameraModeList != null && cameraModeList.Length > 0)
		{
			foreach (CameraModeInfo c in cameraModeList)
			{
				cameraModes.Add (c.name, c);
			}
		}
		ApplyCameraMode(modeName);
	}

	/// <summary>
	/// An unknown name falls back to defaultCameraModeName once. If the default is also missing,
	/// the name comparison stops further recursion and nothing changes.
	/// </summary>
	public void ApplyCameraMode(string modeName)   // 카메라 모드 세팅
	{
		CameraModeInfo data;
		if (cameraModes.TryGetValue(modeName, out data))
		{
			if (data.usePlayer)
			{
				SetCharacterTransform(ObjectTable.instance.playerOct.character, data.playerPosition, data.playerRotation);
			}

			if (data.useEnemy)
			{
				SetCharacterTransform(ObjectTable.instance.enemyOct.character, data.enemyPosition, data.enemyRotation);
			}

			Camera camera = GameRootBase.instance.mainCameraMain;

			camera.fieldOfView = data.fov;
			camera.transform.rotation = Quaternion.Euler(data.cameraRotation);
			camera.transform.position = data.cameraPosition;
			camera.transform.localScale = data.cameraScale;

			GameRootBase.instance.mainCameraRoot.localPosition = data.mainCameraPos;

			GameRootBase.instance.useAnchorRotateCamera = data.useAnchorRotateCamera;
			GameRootBase.instance.useDepthOfField = data.useDepthOfField;
			GameRootBase.instance.useFollowingScrollCamera = data.useFollowing;
		}
		else
		{
			if (defaultCameraModeName != modeName)
			{
				ApplyCameraMode(defaultCameraModeName);
			}
		}
	}

	/// <summary>
	/// Sets local rather than world position and rotation, so the values are relative to the
	/// character's parent.
	/// </summary>
	protected void SetCharacterTransform(Character target, Vector3 pos, Vector3 rot)
	{
		target.transform.localPosition = pos;
		target.transform.localRotation = Quaternion.Euler(rot);
	}
}

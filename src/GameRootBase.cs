/*
 * The root of the game's 3D world: the main camera, the transform that carries it, and how the
 * camera behaves in the current camera mode (CameraMode.ApplyCameraMode sets them): rotating around
 * its anchor, depth of field, and following the boxers as they move. The scene's root object carries
 * it; without one, a root is made around the scene's main camera.
 */
using UnityEngine;

public class GameRootBase : MonoBehaviour
{
	private static GameRootBase _instance;

	public Camera mainCameraMain;

	public Transform mainCameraRoot;

	/// <summary>
	/// The camera turns around its anchor (the ring's centre) instead of looking from a fixed place.
	/// </summary>
	public bool useAnchorRotateCamera;

	/// <summary>
	/// The camera blurs what lies off its focus.
	/// </summary>
	public bool useDepthOfField;

	/// <summary>
	/// The camera follows the boxers as they move about the ring.
	/// </summary>
	public bool useFollowingScrollCamera;

	public static GameRootBase instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameRootBase>();
			}

			if (_instance == null && Application.isPlaying)
			{
				GameObject root = new GameObject("GameRoot");
				_instance = root.AddComponent<GameRootBase>();
			}

			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}

		if (mainCameraMain == null)
		{
			mainCameraMain = Camera.main;
		}

		if (mainCameraMain == null)
		{
			GameObject cameraObject = new GameObject("Main Camera");
			cameraObject.tag = "MainCamera";
			cameraObject.transform.SetParent(transform, false);
			mainCameraMain = cameraObject.AddComponent<Camera>();
		}

		if (mainCameraRoot == null)
		{
			Transform parent = mainCameraMain.transform.parent;
			mainCameraRoot = parent != null ? parent : mainCameraMain.transform;
		}
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}

using UnityEngine;

// The fight's camera: while it follows, it looks at the two boxers from the side of the line between them, as far
// back as they are apart (never nearer than _MinDistance) and at _Height. Reset(duration) brings it back to that
// view over the given seconds (after a cut-scene moved it); StartCameraZoom changes its field of view over time.
// The cut-scene editor (USGameCameraApplyEvent) sets the boxers it looks at and places it once.
public class GameCamera : MonoSingleton<GameCamera>
{
	[SerializeField] private float _DistanceRate = 1.2f;
	[SerializeField] private float _MinDistance = 3f;
	[SerializeField] private float _Height = 1.5f;
	[SerializeField] private float _LookHeight = 1.2f;
	[SerializeField] private float _FollowSpeed = 5f;

	private bool following = true;
	private GameObject player;
	private GameObject target;
	private Camera cam;
	private float defaultFov = 60f;

	private bool resetting;
	private float resetTime;
	private float resetDuration;
	private Vector3 resetFromPosition;
	private Quaternion resetFromRotation;

	private bool zooming;
	private float zoomTime;
	private float zoomDuration;
	private float zoomFrom;
	private float zoomTo;

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	public bool isFollowing
	{
		get { return following; }
		set
		{
			following = value;
			if (!value)
			{
				resetting = false;
			}
		}
	}

	// The camera it moves: its own, else the main camera.
	private Camera targetCamera
	{
		get
		{
			if (cam == null)
			{
				cam = GetComponent<Camera>();
				if (cam == null)
				{
					cam = Camera.main;
				}
				if (cam != null)
				{
					defaultFov = cam.fieldOfView;
				}
			}
			return cam;
		}
	}

	public Transform cameraTM
	{
		get { return targetCamera != null ? targetCamera.transform : null; }
	}

	public override void Init()
	{
		base.Init();
		cam = null;
		following = true;
		resetting = false;
		zooming = false;
	}

	public void SetPlayer(GameObject boxer)
	{
		player = boxer;
	}

	public void SetTarget(GameObject boxer)
	{
		target = boxer;
	}

	private GameObject Player
	{
		get
		{
			if (player != null)
			{
				return player;
			}
			Character boxer = GameManager.player;
			return boxer != null ? boxer.gameObject : null;
		}
	}

	private GameObject Target
	{
		get
		{
			if (target != null)
			{
				return target;
			}
			Character boxer = GameManager.enemy;
			return boxer != null ? boxer.gameObject : null;
		}
	}

	// The follow view of the boxers now; false when there are none.
	private bool GetFollowPose(out Vector3 position, out Quaternion rotation)
	{
		position = Vector3.zero;
		rotation = Quaternion.identity;
		GameObject p = Player;
		GameObject t = Target;
		if (p == null || t == null)
		{
			return false;
		}
		Vector3 a = p.transform.position;
		Vector3 b = t.transform.position;
		Vector3 middle = (a + b) * 0.5f;
		Vector3 line = b - a;
		line.y = 0f;
		if (line.sqrMagnitude < 0.0001f)
		{
			line = p.transform.forward;
		}
		Vector3 side = Vector3.Cross(Vector3.up, line.normalized);
		float distance = Mathf.Max(_MinDistance, line.magnitude * _DistanceRate);
		position = middle - side * distance + Vector3.up * _Height;
		Vector3 look = middle + Vector3.up * _LookHeight - position;
		rotation = look.sqrMagnitude > 0.0001f ? Quaternion.LookRotation(look) : Quaternion.identity;
		return true;
	}

	// Puts the camera on the follow view at once.
	public void UpdateTransform()
	{
		Transform tm = cameraTM;
		Vector3 position;
		Quaternion rotation;
		if (tm == null || !GetFollowPose(out position, out rotation))
		{
			return;
		}
		tm.position = position;
		tm.rotation = rotation;
	}

	public void Reset()
	{
		Reset(0f);
	}

	// Back to the follow view (and the normal field of view) over duration seconds.
	public void Reset(float duration)
	{
		Transform tm = cameraTM;
		zooming = false;
		if (targetCamera != null)
		{
			targetCamera.fieldOfView = defaultFov;
		}
		if (tm == null)
		{
			return;
		}
		if (duration <= 0f)
		{
			resetting = false;
			UpdateTransform();
			return;
		}
		resetting = true;
		resetTime = 0f;
		resetDuration = duration;
		resetFromPosition = tm.position;
		resetFromRotation = tm.rotation;
	}

	// A cut-scene takes the camera: a reset under way stops where it is.
	public void StopReset()
	{
		resetting = false;
	}

	public void StartCameraZoom(float fov, float duration)
	{
		if (targetCamera == null)
		{
			return;
		}
		zoomFrom = targetCamera.fieldOfView;
		zoomTo = fov;
		zoomTime = 0f;
		zoomDuration = duration;
		zooming = true;
		if (duration <= 0f)
		{
			targetCamera.fieldOfView = fov;
			zooming = false;
		}
	}

	void LateUpdate()
	{
		if (zooming && targetCamera != null)
		{
			zoomTime += Time.deltaTime;
			float t = Mathf.Clamp01(zoomTime / zoomDuration);
			targetCamera.fieldOfView = Mathf.Lerp(zoomFrom, zoomTo, t);
			zooming = t < 1f;
		}

		if (!enabled || !following)
		{
			return;
		}
		Transform tm = cameraTM;
		Vector3 position;
		Quaternion rotation;
		if (tm == null || !GetFollowPose(out position, out rotation))
		{
			return;
		}
		if (resetting)
		{
			resetTime += Time.deltaTime;
			float t = Mathf.Clamp01(resetTime / resetDuration);
			tm.position = Vector3.Lerp(resetFromPosition, position, t);
			tm.rotation = Quaternion.Slerp(resetFromRotation, rotation, t);
			resetting = t < 1f;
			return;
		}
		float follow = Mathf.Clamp01(Time.deltaTime * _FollowSpeed);
		tm.position = Vector3.Lerp(tm.position, position, follow);
		tm.rotation = Quaternion.Slerp(tm.rotation, rotation, follow);
	}

	public override void OnReset()
	{
		player = null;
		target = null;
		resetting = false;
		zooming = false;
		following = true;
	}
}

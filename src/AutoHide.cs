/*
 * Deactivates its GameObject once the duration has passed after each enable, using game time or
 * real time since startup.
 */
using UnityEngine;

public class AutoHide : MonoBehaviour
{
	public bool _RealTime;
	public float _Duration;

	private float hideTime;

	private bool isRealTime
	{
		get { return _RealTime; }
	}

	private float duration
	{
		get { return _Duration; }
	}

	private float time
	{
		get
		{
			return isRealTime ? Time.realtimeSinceStartup : Time.time;
		}
	}

	void Update()
	{
		if (time >= hideTime)
		{
			gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		hideTime = time + duration;
	}
}

/*
 * Removes its GameObject once a duration has passed since it was enabled, timed in scaled game
 * time or real time. Instances the named pool owns are returned through PoolExtension; others are
 * destroyed. Setting duration restarts the countdown from now.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
	public string _PoolName;
	public bool _RealTime;
	public float _Duration;

	private float destroyTime;

	public string poolName
	{
		get { return _PoolName; }
	}

	private bool isRealTime
	{
		get { return _RealTime; }
	}

	public float duration
	{
		get { return _Duration; }
		set
		{
			_Duration = value;
			Refresh();
		}
	}

	private float currentTime
	{
		get
		{
			return isRealTime ? Time.realtimeSinceStartup : Time.time;
		}
	}

	void Update()
	{
		if (currentTime >= destroyTime)
		{
			if (PoolExtension.IsInstanced(poolName, gameObject) == true)
			{
				Despawn();
			}
			else
			{
				Destroy();
			}
		}
	}

	void OnEnable()
	{
		Refresh();
	}

	private void Refresh()
	{
		destroyTime = currentTime + duration;
	}

	private void Destroy()
	{
		GameObject.Destroy(gameObject);
	}

	private void Despawn()
	{
		MonoSingleton<PoolExtension>.instance.DespawnEffect(poolName, gameObject);
	}
}

using System.Collections.Generic;
using UnityEngine;

// An effect (particles, animations, renderers) spawned from a pool onto an object of the fight or of a screen:
// Create spawns it under its parent, Play starts it, and it goes back to its pool when it has played its
// duration (0: until Destroy). playbackSpeed plays it faster or slower; ApplyEffectColor tints it.
public class EffectObject : MonoBehaviour
{
	// How long the effect plays, in seconds at playback speed 1; 0 for an effect that lasts until destroyed.
	[SerializeField] private float _Duration;

	private static readonly List<EffectObject> usings = new List<EffectObject>();

	private string poolName;
	private bool isUsing;
	private bool isPlaying;
	private float elapsed;
	private float speed = 1f;
	private GameObject affected;

	// The object the effect plays for (a sequence's affected object), when it was given one.
	public GameObject affectedObject
	{
		get { return affected; }
	}

	public float playbackSpeed
	{
		get { return speed; }
		set
		{
			speed = Mathf.Max(0f, value);
			foreach (Animation anim in GetComponentsInChildren<Animation>(true))
			{
				foreach (AnimationState state in anim)
				{
					state.speed = speed;
				}
			}
		}
	}

	public static bool IsUsing(EffectObject effect)
	{
		return effect != null && effect.isUsing;
	}

	// The effect named prefabName (its resource path) from a pool, under parent; null when there is none.
	public static EffectObject Create(GameObject parent, string prefabName, string poolName = PoolExtension.PoolName.SkillEffect)
	{
		if (string.IsNullOrEmpty(prefabName))
		{
			return null;
		}
		GameObject spawned = PoolExtension.Spawn(poolName, prefabName, parent);
		return Take(spawned, poolName, parent);
	}

	// The effect of a prefab the caller has, from the pool of effects.
	public static EffectObject Create(GameObject parent, GameObject prefab)
	{
		if (prefab == null)
		{
			return null;
		}
		string poolName = PoolExtension.PoolName.SkillEffect;
		if (!PoolExtension.IsSpawnPrefab(poolName, prefab.name))
		{
			PoolExtension.Register(poolName, prefab.name, prefab);
		}
		GameObject spawned = PoolExtension.Spawn(poolName, prefab.name, parent);
		return Take(spawned, poolName, parent);
	}

	private static EffectObject Take(GameObject spawned, string poolName, GameObject parent)
	{
		if (spawned == null)
		{
			return null;
		}
		EffectObject effect = spawned.GetComponent<EffectObject>();
		if (effect == null)
		{
			effect = spawned.AddComponent<EffectObject>();
		}
		effect.poolName = poolName;
		effect.isUsing = true;
		effect.isPlaying = false;
		effect.elapsed = 0f;
		effect.affected = parent;
		effect.playbackSpeed = 1f;
		if (!usings.Contains(effect))
		{
			usings.Add(effect);
		}
		return effect;
	}

	// Every effect in use goes back to its pool.
	public static void DespawnAll()
	{
		foreach (EffectObject effect in usings.ToArray())
		{
			if (effect != null)
			{
				effect.Destroy();
			}
		}
		usings.Clear();
	}

	// The effects' pool itself goes (a reset, the end of a fight).
	public static void DestroyPool()
	{
		DespawnAll();
		PoolExtension.DestroyPool(PoolExtension.PoolName.SkillEffect);
	}

	public void Init(GameObject affectedObject)
	{
		affected = affectedObject;
	}

	public float GetDuration()
	{
		return _Duration;
	}

	public void Play()
	{
		elapsed = 0f;
		isPlaying = true;
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.Play();
		}
		foreach (Animation anim in GetComponentsInChildren<Animation>(true))
		{
			anim.Play();
		}
	}

	// Readies the effect before the fight needs it: its particles are run to their start and held there, then
	// the callback is told.
	public void Preload(System.Action onDone)
	{
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.Simulate(0f, true, true);
		}
		if (onDone != null)
		{
			onDone();
		}
	}

	public void ApplyEffectColor(Color color)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material material in renderer.materials)
			{
				if (material.HasProperty("_TintColor"))
				{
					material.SetColor("_TintColor", color);
				}
				else
				{
					material.color = color;
				}
			}
		}
	}

	// Stops the effect and gives it back to its pool.
	public void Destroy()
	{
		if (!isUsing)
		{
			return;
		}
		Stop();
		isUsing = false;
		usings.Remove(this);
		if (PoolExtension.IsSpawned(poolName, gameObject))
		{
			MonoSingleton<PoolExtension>.instance.DespawnEffect(poolName, gameObject);
		}
		else
		{
			GameObject.Destroy(gameObject);
		}
	}

	private void Stop()
	{
		isPlaying = false;
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.Stop();
		}
		foreach (Animation anim in GetComponentsInChildren<Animation>(true))
		{
			anim.Stop();
		}
	}

	void Update()
	{
		if (!isPlaying || _Duration <= 0f)
		{
			return;
		}
		elapsed += Time.deltaTime * speed;
		if (elapsed >= _Duration)
		{
			Destroy();
		}
	}

	// The pool took the instance back by itself (its pool despawned everything).
	void OnDespawned()
	{
		isPlaying = false;
		isUsing = false;
		usings.Remove(this);
	}
}

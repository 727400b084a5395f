using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

// The game's object pools on PathologicalGames' PoolManager: a pool by name, the prefabs loaded into it (by
// name), and spawning, despawning and warming them up. A prefab is loaded from its folder and name (a pool of the
// round panel's effects from the round panel's folder; any other from the name itself, which is its resource
// path, as the effects are) the first time a pool spawns it. The pools live under one object per layer.
public class PoolExtension : MonoSingleton<PoolExtension>
{
	// The pools the fight and its screens use.
	public static class PoolName
	{
		public const string RoundEffect = "RoundEffect";
		public const string DamageEffect = "DamageEffect";
		public const string HitEffect = "HitEffect";
		public const string FlashEffect = "FlashEffect";
		public const string SkillEffect = "SkillEffect";
		public const string TextEffect = "TextEffect";
		public const string GroggyEffect = "GroggyEffect";
		public const string SkillShop = "SkillShop";
		public const string Etc = "Etc";
	}

	// Where a pool's prefabs are when nobody loaded them first (UIPanelManager's round effect folder).
	private const string RoundSystemFolder = "prefabs/ui/roundsystem";

	// Where warmed-up instances are put while they play once: far off the ring.
	private static readonly Vector3 PreRenderPosition = new Vector3(3000f, 500f, 0f);

	private static readonly Dictionary<string, Dictionary<string, Transform>> prefabs = new Dictionary<string, Dictionary<string, Transform>>();

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	private static string DefaultFolder(string poolName)
	{
		return (poolName == PoolName.RoundEffect || poolName == PoolName.DamageEffect) ? RoundSystemFolder : string.Empty;
	}

	private static SpawnPool FindPool(string poolName)
	{
		SpawnPool pool;
		if (string.IsNullOrEmpty(poolName) || !PoolManager.Pools.TryGetValue(poolName, out pool))
		{
			return null;
		}
		return pool;
	}

	public static bool IsPoolExists(string poolName)
	{
		return FindPool(poolName) != null;
	}

	// The pool by its name, made (under the default layer's parent) when there is none.
	public static SpawnPool CreatePool(string poolName)
	{
		SpawnPool pool = FindPool(poolName);
		if (pool != null)
		{
			return pool;
		}
		pool = PoolManager.Pools.Create(poolName);
		pool.transform.SetParent(FindPoolParent(0), false);
		return pool;
	}

	// The object the pools of a layer live under.
	public static Transform FindPoolParent(int layer)
	{
		Transform root = instance.transform;
		string name = "Pools_" + LayerMask.LayerToName(layer);
		Transform parent = root.Find(name);
		if (parent == null)
		{
			GameObject holder = new GameObject(name);
			holder.layer = layer;
			holder.transform.SetParent(root, false);
			parent = holder.transform;
		}
		return parent;
	}

	public static void DestroyPool(string poolName)
	{
		prefabs.Remove(poolName);
		if (IsPoolExists(poolName))
		{
			PoolManager.Pools.Destroy(poolName);
		}
	}

	// Loads a prefab (folder/name) into a pool, which is made if needed; the prefab, or null when there is none.
	public static GameObject Load(string poolName, string prefabName, string folder)
	{
		if (string.IsNullOrEmpty(poolName) || string.IsNullOrEmpty(prefabName))
		{
			return null;
		}
		Transform known = FindPrefab(poolName, prefabName);
		if (known != null)
		{
			return known.gameObject;
		}
		string path = string.IsNullOrEmpty(folder) ? prefabName : folder.TrimEnd('/') + "/" + prefabName;
		GameObject prefab = ResourceManager.Load<GameObject>(path, null);
		if (prefab == null)
		{
			return null;
		}
		Register(poolName, prefabName, prefab);
		return prefab;
	}

	// Puts a prefab the caller already has into a pool under its name.
	public static void Register(string poolName, string prefabName, GameObject prefab)
	{
		if (prefab == null)
		{
			return;
		}
		CreatePool(poolName);
		Dictionary<string, Transform> table;
		if (!prefabs.TryGetValue(poolName, out table))
		{
			table = new Dictionary<string, Transform>();
			prefabs.Add(poolName, table);
		}
		table[prefabName] = prefab.transform;
	}

	private static Transform FindPrefab(string poolName, string prefabName)
	{
		Dictionary<string, Transform> table;
		Transform prefab;
		if (prefabs.TryGetValue(poolName, out table) && table.TryGetValue(prefabName, out prefab) && prefab != null)
		{
			return prefab;
		}
		return null;
	}

	public static bool IsSpawnPrefab(string poolName, string prefabName)
	{
		return IsPoolExists(poolName) && FindPrefab(poolName, prefabName) != null;
	}

	// An instance of the pool's prefab, under the parent (the pool's own object when none); null when the
	// prefab can't be found.
	public static GameObject Spawn(string poolName, string prefabName, GameObject parent = null)
	{
		return Spawn(poolName, prefabName, parent != null ? parent.transform : null);
	}

	public static GameObject Spawn(string poolName, string prefabName, Transform parent)
	{
		if (!IsSpawnPrefab(poolName, prefabName) && Load(poolName, prefabName, DefaultFolder(poolName)) == null)
		{
			return null;
		}
		SpawnPool pool = CreatePool(poolName);
		Transform spawned = pool.Spawn(FindPrefab(poolName, prefabName), parent != null ? parent : pool.group);
		if (spawned == null)
		{
			return null;
		}
		spawned.localPosition = Vector3.zero;
		spawned.localRotation = Quaternion.identity;
		return spawned.gameObject;
	}

	// Whether the object is one of the pool's instances (in use or waiting).
	public static bool IsInstanced(string poolName, GameObject obj)
	{
		SpawnPool pool = FindPool(poolName);
		if (pool == null || obj == null)
		{
			return false;
		}
		return pool.IsSpawned(obj.transform) || obj.transform.parent == pool.group;
	}

	public static bool IsSpawned(string poolName, GameObject obj)
	{
		SpawnPool pool = FindPool(poolName);
		return pool != null && obj != null && pool.IsSpawned(obj.transform);
	}

	public static void DespawnAll(string poolName)
	{
		SpawnPool pool = FindPool(poolName);
		if (pool != null)
		{
			pool.DespawnAll();
		}
	}

	// Gives an instance back to its pool; an object the pool didn't make is destroyed.
	public void DespawnEffect(string poolName, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		SpawnPool pool = FindPool(poolName);
		if (pool != null && pool.IsSpawned(obj.transform))
		{
			pool.Despawn(obj.transform);
			return;
		}
		if (pool == null || obj.transform.parent != pool.group)
		{
			GameObject.Destroy(obj);
		}
	}

	// Makes the fight's pools.
	public void InitPools()
	{
		foreach (string poolName in new string[] { PoolName.RoundEffect, PoolName.DamageEffect, PoolName.HitEffect, PoolName.FlashEffect, PoolName.SkillEffect, PoolName.TextEffect, PoolName.GroggyEffect })
		{
			CreatePool(poolName);
		}
	}

	// Warms a pool up while a mode loads: every prefab loaded into it is spawned off the ring, shown for a frame
	// (the mode runs the wait) and given back, so the first real spawn finds an instance ready.
	public void PreRendering(MonoBehaviour mode, string poolName)
	{
		Dictionary<string, Transform> table;
		if (!prefabs.TryGetValue(poolName, out table))
		{
			return;
		}
		SpawnPool pool = CreatePool(poolName);
		List<Transform> warmed = new List<Transform>();
		foreach (Transform prefab in table.Values)
		{
			if (prefab == null)
			{
				continue;
			}
			Transform spawned = pool.Spawn(prefab, PreRenderPosition, Quaternion.identity, pool.group);
			if (spawned != null)
			{
				warmed.Add(spawned);
			}
		}
		MonoBehaviour host = mode != null && mode.isActiveAndEnabled ? mode : this;
		host.StartCoroutine(DespawnNextFrame(pool, warmed));
	}

	private static System.Collections.IEnumerator DespawnNextFrame(SpawnPool pool, List<Transform> warmed)
	{
		yield return null;
		foreach (Transform spawned in warmed)
		{
			if (spawned != null && pool != null && pool.IsSpawned(spawned))
			{
				pool.Despawn(spawned);
			}
		}
	}

	// A reset gives every instance back.
	public override void OnReset()
	{
		foreach (string poolName in new List<string>(prefabs.Keys))
		{
			DespawnAll(poolName);
		}
	}
}

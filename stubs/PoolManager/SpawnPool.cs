// Stand-in for PoolManager: PathologicalGames.SpawnPool (a pool of instances under its group: Spawn takes a
// despawned instance of the prefab back, or makes a new one; Despawn deactivates an instance and keeps it).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        private readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        private readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        private readonly List<Transform> spawned = new List<Transform>();
        private readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();

        // The transform the pool's instances live under.
        public Transform group
        {
            get { return transform; }
        }

        public int Count
        {
            get
            {
                spawned.RemoveAll(t => t == null);
                return spawned.Count;
            }
        }

        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, group);
        }

        public Transform Spawn(Transform prefab, Transform parent)
        {
            Transform instance = Take(prefab);
            if (instance == null)
                return null;
            instance.SetParent(parent != null ? parent : group, false);
            instance.gameObject.SetActive(true);
            instance.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            Transform instance = Spawn(prefab, parent);
            if (instance != null)
            {
                instance.position = position;
                instance.rotation = rotation;
            }
            return instance;
        }

        // A prefab the pool already knows, by its name.
        public Transform Spawn(string prefabName)
        {
            Transform prefab;
            return prefabs.TryGetValue(prefabName, out prefab) ? Spawn(prefab) : null;
        }

        private Transform Take(Transform prefab)
        {
            if (prefab == null)
                return null;
            prefabs[prefab.name] = prefab;
            List<Transform> waiting;
            if (!despawned.TryGetValue(prefab, out waiting))
            {
                waiting = new List<Transform>();
                despawned[prefab] = waiting;
            }
            waiting.RemoveAll(t => t == null);
            Transform instance;
            if (waiting.Count > 0)
            {
                instance = waiting[waiting.Count - 1];
                waiting.RemoveAt(waiting.Count - 1);
            }
            else
            {
                GameObject made = Instantiate(prefab.gameObject, group);
                made.name = prefab.name + (spawned.Count + Despawned() + 1).ToString("000");
                instance = made.transform;
                prefabOf[instance] = prefab;
            }
            spawned.Add(instance);
            return instance;
        }

        private int Despawned()
        {
            int n = 0;
            foreach (List<Transform> list in despawned.Values)
                n += list.Count;
            return n;
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && spawned.Contains(instance);
        }

        public void Despawn(Transform instance)
        {
            Despawn(instance, group);
        }

        // The instance goes inactive under the given parent and waits to be spawned again.
        public void Despawn(Transform instance, Transform parent)
        {
            if (instance == null || !spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + (instance != null ? instance.name : "null") + " wasn't spawned from this pool");
                return;
            }
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : group, false);
            Transform prefab;
            if (prefabOf.TryGetValue(instance, out prefab))
                despawned[prefab].Add(instance);
        }

        public void DespawnAll()
        {
            foreach (Transform instance in spawned.ToArray())
            {
                if (instance != null)
                    Despawn(instance);
            }
            spawned.Clear();
        }
    }
}

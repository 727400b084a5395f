// Stand-in for PoolManager: PathologicalGames.SpawnPoolsDict (pools by name: Create makes a pool's object, Destroy
// removes it with its instances).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        private void Prune()
        {
            List<string> gone = new List<string>();
            foreach (KeyValuePair<string, SpawnPool> pair in pools)
            {
                if (pair.Value == null)
                    gone.Add(pair.Key);
            }
            foreach (string name in gone)
                pools.Remove(name);
        }

        public SpawnPool Create(string poolName)
        {
            Prune();
            SpawnPool pool;
            if (pools.TryGetValue(poolName, out pool))
                return pool;
            GameObject owner = new GameObject(poolName + "Pool");
            pool = owner.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }

        public bool ContainsKey(string poolName)
        {
            Prune();
            return pools.ContainsKey(poolName);
        }

        public bool TryGetValue(string poolName, out SpawnPool pool)
        {
            Prune();
            return pools.TryGetValue(poolName, out pool);
        }

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!TryGetValue(poolName, out pool))
                    throw new KeyNotFoundException("No SpawnPool named " + poolName);
                return pool;
            }
        }

        public bool Destroy(string poolName)
        {
            SpawnPool pool;
            if (!TryGetValue(poolName, out pool))
                return false;
            pools.Remove(poolName);
            Object.Destroy(pool.gameObject);
            return true;
        }
    }
}

// Replacement of the PathologicalGames PoolManager plug-in, written from Line.cs's calls: pools of prefab
// instances that are spawned and despawned instead of made and destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        public SpawnPool Create(string _poolName)
        {
            SpawnPool spawnPool = new GameObject(_poolName + "Pool").AddComponent<SpawnPool>();
            spawnPool.poolName = _poolName;
            Add(_poolName, spawnPool);
            return spawnPool;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        List<PrefabPool> mPrefabPools = new List<PrefabPool>();

        // The object that holds the pool's instances.
        public Transform group
        {
            get { return transform; }
        }

        // Makes the preloaded instances, which wait inactive under the group.
        public void CreatePrefabPool(PrefabPool _prefabPool)
        {
            _prefabPool.mGroup = group;
            mPrefabPools.Add(_prefabPool);
            for (int i = 0; i < _prefabPool.preloadAmount; i++)
            {
                _prefabPool.mDespawned.Add(_prefabPool.instantiate());
            }
        }

        public Transform Spawn(string _prefabName)
        {
            PrefabPool prefabPool = mPrefabPools.Find(_pool => _pool.prefab.name == _prefabName);
            return prefabPool == null ? null : prefabPool.spawn();
        }

        public void Despawn(Transform _instance)
        {
            mPrefabPools.ForEach(_pool => _pool.despawn(_instance));
        }

        public void DespawnAll()
        {
            foreach (PrefabPool prefabPool in mPrefabPools)
            {
                foreach (Transform instance in prefabPool.mSpawned.ToArray())
                {
                    prefabPool.despawn(instance);
                }
            }
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(poolName);
        }
    }

    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        /// <summary>
        /// The cull settings are stored, but nothing in this stub reads them, so despawned
        /// instances are never destroyed; the plug-in culls despawned instances above cullAbove
        /// every cullDelay seconds when cullDespawned is set.
        /// </summary>
        public bool cullDespawned;
        public int cullAbove = 50;
        public int cullDelay = 60;
        public bool limitInstances;
        public int limitAmount = 100;
        public bool limitFIFO;
        internal Transform mGroup;
        internal List<Transform> mSpawned;
        internal List<Transform> mDespawned;

        public PrefabPool(Transform _prefab)
        {
            prefab = _prefab;
        }

        // Readies a pool made outside a SpawnPool's own inspector: its lists of instances.
        public void inspectorInstanceConstructor()
        {
            mSpawned = new List<Transform>();
            mDespawned = new List<Transform>();
        }

        // A despawned instance if there is one, else a new one while under the limit, else with limitFIFO the
        // oldest spawned one.
        internal Transform spawn()
        {
            Transform instance;
            if (mDespawned.Count > 0)
            {
                instance = mDespawned[0];
                mDespawned.RemoveAt(0);
            }
            else if (!limitInstances || mSpawned.Count < limitAmount)
            {
                instance = instantiate();
            }
            else if (limitFIFO)
            {
                instance = mSpawned[0];
                mSpawned.RemoveAt(0);
            }
            else
            {
                return null;
            }
            mSpawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        internal void despawn(Transform _instance)
        {
            if (mSpawned.Remove(_instance))
            {
                mDespawned.Add(_instance);
                _instance.gameObject.SetActive(false);
            }
        }

        internal Transform instantiate()
        {
            Transform instance = Object.Instantiate(prefab);
            instance.gameObject.SetActive(false);
            instance.SetParent(mGroup, false);
            return instance;
        }
    }
}

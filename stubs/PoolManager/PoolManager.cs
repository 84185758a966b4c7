// Stand-in for the PoolManager plug-in (PathologicalGames): named pools that reuse despawned (inactive) instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        // Pools by poolName; indexing an unknown name throws, as a missing pool does.
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

        static PoolManager() { Host.Resetting += Pools.Clear; }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;

        class Item { public Transform instance, prefab; public bool spawned; }
        readonly List<Item> items = new List<Item>();
        readonly List<Transform> prefabs = new List<Transform>();

        void Awake() { PoolManager.Pools[poolName] = this; }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out var p) && p == this) PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(Transform prefab)
        {
            items.RemoveAll(i => i.instance == null);
            var item = items.Find(i => !i.spawned && i.prefab == prefab);
            if (item == null)
            {
                var inst = (Transform)Object.Instantiate(prefab);
                inst.name = prefab.name;
                item = new Item { instance = inst, prefab = prefab };
                items.Add(item);
                if (!prefabs.Contains(prefab)) prefabs.Add(prefab);
            }
            // Unlike PoolManager, which broadcasts OnSpawned to an instance it spawns and
            // OnDespawned to one it despawns, this stub sends neither message and only activates
            // or deactivates the instance.
            item.spawned = true;
            item.instance.SetParent(transform, true);
            item.instance.gameObject.SetActive(true);
            return item.instance;
        }

        // For a prefab this pool has spawned before.
        public Transform Spawn(string prefabName) => Spawn(prefabs.Find(p => p.name == prefabName));

        public void Despawn(Transform instance)
        {
            var item = items.Find(i => i.instance == instance);
            if (item == null) return;
            item.spawned = false;
            instance.gameObject.SetActive(false);
        }

        public void DespawnAll()
        {
            foreach (var item in items)
                if (item.spawned && item.instance != null) Despawn(item.instance);
        }
    }
}

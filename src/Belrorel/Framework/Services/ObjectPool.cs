using System.Collections.Generic;
using System.Linq;
using Belrorel.Framework.Services.Abstractions;
using UnityEngine;

namespace Belrorel.Framework.Services
{
    /// <summary>
    /// Pools of instances by name. An inactive instance of the same prefab is reused before a new one is made, and
    /// every spawned instance is sent "OnSpawned".
    /// </summary>
    public class ObjectPool : IObjectPool
    {
        private class Instance
        {
            public Transform prefab;
            public Transform transform;
        }

        private readonly Dictionary<string, List<Instance>> pools = new Dictionary<string, List<Instance>>();

        /// <summary>
        /// Spawns the prefab of that name under Resources at a world position.
        /// </summary>
        public Transform Spawn(string poolName, string prefabName, Vector3 position)
        {
            return Spawn(poolName, Resources.Load<Transform>(prefabName), position, null);
        }

        /// <summary>
        /// Spawns the prefab at its own position.
        /// </summary>
        public Transform Spawn(string poolName, Transform prefab)
        {
            return Spawn(poolName, prefab, prefab.localPosition, null);
        }

        /// <summary>
        /// Spawns the prefab under a parent, at a position within that parent (world position without one).
        /// </summary>
        public Transform Spawn(string poolName, Transform prefab, Vector3 position, Transform parent)
        {
            List<Instance> pool;
            if (!pools.TryGetValue(poolName, out pool))
            {
                pools[poolName] = pool = new List<Instance>();
            }

            pool.RemoveAll(i => i.transform == null);
            Instance instance = pool.FirstOrDefault(i => i.prefab == prefab && !i.transform.gameObject.activeSelf);
            if (instance == null)
            {
                instance = new Instance { prefab = prefab, transform = Object.Instantiate(prefab.gameObject).transform };
                instance.transform.gameObject.SetActive(false);
                pool.Add(instance);
            }

            Transform spawned = instance.transform;
            spawned.SetParent(parent, false);
            spawned.localPosition = position;
            spawned.gameObject.SetActive(true);
            spawned.gameObject.SendMessage("OnSpawned");
            return spawned;
        }

        /// <summary>
        /// Takes every instance of the pool out of the scene, to be reused.
        /// </summary>
        public void DespawnAll(string poolName)
        {
            List<Instance> pool;
            if (pools.TryGetValue(poolName, out pool))
            {
                foreach (Instance instance in pool.Where(i => i.transform != null))
                {
                    instance.transform.gameObject.SetActive(false);
                }
            }
        }
    }
}

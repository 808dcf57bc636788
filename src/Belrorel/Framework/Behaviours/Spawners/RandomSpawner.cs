/*
 * Spawns pooled copies of a prefab at random spawn points, on start and then every interval, while
 * capping how many stay active. Spawned instances are tracked in a list. Instances the pool
 * deactivates stop counting toward the limit, and an instance the pool reuses is listed only once.
 * The pool is injected when the behaviour wakes, so it is set before Start spawns.
 */
using System.Collections.Generic;
using System.Linq;
using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Services.Abstractions;
using UnityEngine;

namespace Belrorel.Framework.Behaviours.Spawners
{
    /// <summary>
    /// Spawns a random number of objects through the pool every interval, at random spawn points, keeping at most
    /// a limit of them alive at once.
    /// </summary>
    [AddComponentMenu("Framework/Spawners/Random Spawner")]
    public class RandomSpawner : BaseBehaviour
    {
        [Tooltip("Prefab to spawn.")]
        public Transform prefab;

        [Tooltip("Name of the pool to spawn from.")]
        public string poolName = "Spawner";

        [Tooltip("Points where the objects are spawned.")]
        public Transform[] spawnPoints;

        [Tooltip("Minimum quantity per spawn.")]
        public int minSpawn = 1;

        [Tooltip("Maximum quantity per spawn.")]
        public int maxSpawn = 1;

        [Tooltip("Maximum quantity alive at once.")]
        public int limit = 10;

        [Tooltip("Interval between spawns (seconds).")]
        public float interval = 5f;

        [Tooltip("Indicates whether a spawn happens on start.")]
        public bool spawnsOnStart = true;

        /// <summary>
        /// Set by BaseBehaviour.Awake through injection, so it is available for the first Spawn in
        /// Start.
        /// </summary>
        [Inject, HideInInspector]
        public IObjectPool pool;

        /// <summary>
        /// Every instance spawned so far; null or inactive entries stay in the list but are not
        /// counted as alive.
        /// </summary>
        private readonly List<Transform> spawned = new List<Transform>();
        private float counter;

        /// <summary>
        /// Quantity of spawned objects alive.
        /// </summary>
        public int spawnedCount
        {
            get { return spawned.Count(t => t != null && t.gameObject.activeSelf); }
        }

        protected override void Start()
        {
            base.Start();

            if (spawnsOnStart)
            {
                Spawn();
            }
        }

        protected void Update()
        {
            counter += Time.deltaTime;

            if (counter >= interval)
            {
                // Resetting to zero drops any time past the interval, so a long frame does not
                // bring the next spawn forward.
                counter = 0f;
                Spawn();
            }
        }

        /// <summary>
        /// Spawns minSpawn to maxSpawn objects, without passing the limit.
        /// </summary>
        public void Spawn()
        {
            // The int overload of Random.Range excludes its maximum, so maxSpawn + 1 makes
            // maxSpawn possible. With minSpawn 1, maxSpawn 3, limit 10 and 9 alive, the quantity
            // is min(1 to 3, 1) = 1. At or over the limit it is zero or negative, and nothing
            // spawns.
            int quantity = Mathf.Min(Random.Range(minSpawn, maxSpawn + 1), limit - spawnedCount);

            for (int i = 0; i < quantity; i++)
            {
                Transform point = spawnPoints[Random.Range(0, spawnPoints.Length)];
                Transform instance = pool.Spawn(poolName, prefab, point.position, null);

                // The pool can hand back an instance that is already listed, so it is added only
                // once.
                if (!spawned.Contains(instance))
                {
                    spawned.Add(instance);
                }
            }
        }
    }
}

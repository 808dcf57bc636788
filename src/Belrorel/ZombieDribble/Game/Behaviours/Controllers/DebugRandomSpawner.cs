/*
 * Shows a random spawner's live state in the Text on the same object: Awake caches the Text, and
 * Update rewrites it every frame from the spawner's fields.
 */
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Controllers
{
    /// <summary>
    /// Makes the attached component debug information about the spawning of a random spawner.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class DebugRandomSpawner : MonoBehaviour
    {
        #region Attributes

        [Tooltip("Spawner to be debugged.")]
        public Framework.Behaviours.Spawners.RandomSpawner spawner;

        protected UnityEngine.UI.Text label;

        #endregion

        #region Events

        protected void Awake()
        {
            this.label = GetComponent<UnityEngine.UI.Text>();
        }

        protected void Update()
        {
            // The interval is printed with one decimal, so 2.46 shows as 2.5s.
            this.label.text = string.Format("Spawned: {0} of {1}\nInterval: {2:0.0}s\nOn start: {3}\nSpawn: {4} to {5}",
                this.spawner.spawnedCount, this.spawner.limit, this.spawner.interval, this.spawner.spawnsOnStart, this.spawner.minSpawn, this.spawner.maxSpawn);
        }
        #endregion
    }
}

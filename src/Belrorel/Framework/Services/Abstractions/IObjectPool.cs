/*
 * Spawning of pooled instances, grouped under pool names, that callers reach through this
 * contract.
 */
using UnityEngine;

namespace Belrorel.Framework.Services.Abstractions
{
    /// <summary>
    /// Named pools of reusable instances.
    /// </summary>
    public interface IObjectPool
    {
        Transform Spawn(string poolName, string prefabName, Vector3 position);
        Transform Spawn(string poolName, Transform prefab);
        Transform Spawn(string poolName, Transform prefab, Vector3 position, Transform parent);
        /// <summary>
        /// Clears a whole pool by name; there is no call to despawn a single instance.
        /// </summary>
        void DespawnAll(string poolName);
    }
}

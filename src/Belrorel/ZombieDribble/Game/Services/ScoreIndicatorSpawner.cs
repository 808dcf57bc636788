/*
 * Spawns a pooled score indicator at a world position and writes the formatted score into its text
 * child. The Transform overload only passes on the transform's position to the Vector3 overload,
 * which takes one instance from the pool named by poolName, built from prefabName.
 */
using Belrorel.Framework.Services.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace Belrorel.ZombieDribble.Game.Services
{
    /// <summary>
    /// The spawner responsible for player score indicator. It uses pools for managing them.
    /// </summary>
    public class ScoreIndicatorSpawner
    {
        private IObjectPool pool;
		public string poolName = "UI";
		public string prefabName = "ScoreIndicator";

        public ScoreIndicatorSpawner(IObjectPool pool)
        {
            this.pool = pool;
        }

		public void Spawn (int score, string mask, Transform origin)
		{
			this.Spawn(score, mask, origin.position);
		}
		
		public void Spawn (int score, string mask, Vector3 position)
		{
			Transform instance = this.pool.Spawn(this.poolName, this.prefabName, position);
			// The spawned prefab is expected to hold a Text component at the child path
			// "Canvas/Points" under its root.
			Text field = instance.FindChild("Canvas/Points").GetComponent<Text>();

            // The mask is a format string whose {0} receives the score; for example mask "+{0}"
            // with score 30 shows "+30".
            field.text = string.Format(mask, score);
		}
    }
}

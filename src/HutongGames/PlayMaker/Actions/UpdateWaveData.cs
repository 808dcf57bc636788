/*
 * Edits the session's current wave. It can increase the wave and day counters, and it overwrites
 * each tuning value whose variable is not set to None. Each step is independent of the others.
 * With both flags off and every variable None, the action changes nothing. The stored values feed
 * other actions: scoring factors, the spawner settings and the wave and day texts.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Update Wave data.
	/// </summary>
	[ActionCategory("GameSession")]
	[Tooltip("Updates wave data.")]
	public class UpdateWaveData : InjectedFsmStateAction 
    {
		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		/// <summary>
		/// wave.total is the number UpdateWaveText shows.
		/// </summary>
		[Tooltip("Indicates whether the wave number should be increased.")]
		public bool increaseWaveNumber;
		
		/// <summary>
		/// wave.days is the number UpdateDayText shows.
		/// </summary>
		[Tooltip("Indicates whether the day number should be increased.")]
		public bool increaseDayNumber;
		
		/// <summary>
		/// Stored as a factor that score calculations treat as at least 1, so 0 or a negative value
		/// behaves like 1 there.
		/// </summary>
		[Tooltip("Score multiplier. Use None to not update it.")]
		public FsmInt scoreMultiplier;
		
		[Tooltip("Enemy speed multiplier. Use None to not update it.")]
		public FsmFloat enemySpeedMultiplier;
		
		/// <summary>
		/// This value and the three spawn fields below are copied into the RandomSpawner by
		/// UpdateSpawnerData.
		/// </summary>
		[Tooltip("Minimum quantity of enemies per spawn. Use None to not update it.")]
		public FsmInt enemiesMinPerSpawn;
		
		[Tooltip("Maximum quantity of enemies per spawn. Use None to not update it.")]
		public FsmInt enemiesMaxPerSpawn;
		
		[Tooltip("Maximum number of concurrent enemies in the scene. Use None to not update it.")]
		public FsmInt enemiesLimit;
		
		[Tooltip("Interval to spawn enemies. Use None to not update it.")]
		public FsmFloat spawnInterval;
		
		public override void Reset ()
		{
			this.session = null;
			this.increaseWaveNumber = false;
			this.increaseDayNumber = false;
			this.scoreMultiplier = null;
			this.enemySpeedMultiplier = null;
			this.enemiesMinPerSpawn = null;
			this.enemiesMaxPerSpawn = null;
			this.enemiesLimit = null;
			this.spawnInterval = null;
		}

		public override void OnEnter ()
		{
            // Counters are increased by exactly one per entry; entering the state twice increases
            // them twice.
            GameSession session = (GameSession)this.session.Value;
			
			// waves
			if (this.increaseWaveNumber)
                session.wave.total++;

			// days
			if (this.increaseDayNumber)
                session.wave.days++;
			
			// multiplier
			if (!this.scoreMultiplier.IsNone)
                session.wave.scoreMultiplier = this.scoreMultiplier.Value;
			
			// enemy speed
			if (!this.enemySpeedMultiplier.IsNone)
                session.wave.enemySpeedMultiplier = this.enemySpeedMultiplier.Value;
			
			// spawn
			if (!this.enemiesMinPerSpawn.IsNone)
                session.wave.enemiesMinPerSpawn = this.enemiesMinPerSpawn.Value;
			
			// Stored as given; nothing here checks it against the minimum.
			if (!this.enemiesMaxPerSpawn.IsNone)
                session.wave.enemiesMaxPerSpawn = this.enemiesMaxPerSpawn.Value;

			if (!this.enemiesLimit.IsNone)
                session.wave.enemiesLimit = this.enemiesLimit.Value;
			
			// Like the other overrides, this applies only when the variable is not None.
			if (!this.spawnInterval.IsNone)
                session.wave.spawnInterval = this.spawnInterval.Value;
			
			// Finishes on entry, so the wave is updated exactly once per entry into the state.
			Finish();
		}
	}
}

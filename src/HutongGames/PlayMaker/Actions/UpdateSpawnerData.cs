/*
 * Pushes the current wave's spawn settings into a RandomSpawner on the target object. Those
 * settings are the per-spawn minimum and maximum, the concurrent enemy limit and the spawn
 * interval. The values are read from the session each time the state is entered, so a wave changed
 * by UpdateWaveData takes effect the next time this action runs.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Adic;
using Belrorel.Framework.FSM;
using Belrorel.Framework.Behaviours.Spawners;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Updates the spawner data from the current wave of the session.
	/// </summary>
	[ActionCategory("GameSession")]
	[Tooltip("Updates wave multiplier.")]
	public class UpdateSpawnerData : ComponentFsmStateAction<RandomSpawner>
    {
		[RequiredField]
		[UIHint(UIHint.FsmObject)]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		[RequiredField]
		[Tooltip("Game object that contains the spawner.")]
		[CheckForComponent(typeof(RandomSpawner))]
		public FsmOwnerDefault gameObject;
		
		public override void Reset ()
		{
			this.session = null;
			this.gameObject = null;
		}
		
		public override void Awake ()
		{
			// The RandomSpawner is resolved once here, before any OnEnter, and stored for use in
			// OnEnter.
			this.SetComponent (this.gameObject);
		}
		
		public override void OnEnter()
		{
            GameSession session = (GameSession)this.session.Value;

			this.component.minSpawn = session.wave.enemiesMinPerSpawn;
			this.component.maxSpawn = session.wave.enemiesMaxPerSpawn;
			this.component.limit = session.wave.enemiesLimit;
			this.component.interval = session.wave.spawnInterval;
			
			Finish();
		}
	}
}

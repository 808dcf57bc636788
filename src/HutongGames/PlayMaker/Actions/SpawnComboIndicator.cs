/*
 * On entering its state, this action reads the session's score multiplier. From 2 upward it spawns
 * one combo effect from the injected pool under parent, then finishes at once. Each combo level
 * picks a prefab by index, and levels past the end of the array reuse the last prefab.
 */
using UnityEngine;
using Adic;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.Framework.FSM;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Spawn's the combo effect based on multiplier.
	/// </summary>
	[ActionCategory("Spawers")]
	[Tooltip("Spawns a combo effect prefab based on the current session multiplier.")]
	public class SpawnComboIndicator : InjectedFsmStateAction 
    {
		[RequiredField]
		[Tooltip("Game session object, from which the multiplier will be checked.")]
		public FsmObject session;

		[RequiredField]
		[Tooltip("Spawning parent.")]
		public Transform parent;
		
		[RequiredField]
		[Tooltip("Name of the pool from which the objects will be spawned.")]
		public string poolName;

		[RequiredField]
		[Tooltip("Effects' prefabs. The indexes indicates the order of the combo effects. The last one is used for all subsequent values.")]
		public Transform[] prefabs;

		[Inject]
		public IObjectPool pool { get; set; }

		public override void Reset ()
		{
			this.session = null;
			this.parent = null;
			this.poolName = null;
			this.prefabs = null;
		}
		
		public override void OnEnter ()
		{
			GameSession session = (GameSession)this.session.Value;
			if (session.multiplier >= 2) {
				// A multiplier of 2 maps to index 0, 3 to index 1, and so on. With 3 prefabs, a
				// multiplier of 7 gives index 5, which the check below clamps to 2.
				int prefabIndex = session.multiplier - 2;
				
				// if it's greater than the size, stay on the last indexed prefab
				if (prefabIndex + 1 > this.prefabs.Length)
					prefabIndex = this.prefabs.Length - 1;

				// spawn the prefab
				Transform prefab = this.prefabs[prefabIndex];
				// The effect is spawned at Vector3.zero under the given parent.
				this.pool.Spawn(this.poolName, prefab, Vector3.zero, this.parent);
			}

			// Finishes on entry whether or not anything was spawned, so a multiplier below 2 adds
			// nothing.
			Finish();
		}
	}
}

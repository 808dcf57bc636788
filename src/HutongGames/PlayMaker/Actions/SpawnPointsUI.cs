/*
 * Works out the points one event is worth and shows them as a floating indicator at the owner
 * object's position, through the injected ScoreIndicatorSpawner. It only displays the value. The
 * session score is not changed here; UpdateGameSession adds the points using the same kind of
 * factors.
 */
using UnityEngine;
using Adic;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.Framework.FSM;
using Belrorel.Framework.Util;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Game.Services;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Spawn's the points UI.
	/// </summary>
	[ActionCategory("Spawers")]
	[Tooltip("Spawn the points UI.")]
	public class SpawnPointsUI : InjectedFsmStateAction {
		
		[Inject]
		public ScoreIndicatorSpawner spawner { get; set; }
		
		[Tooltip("The name of the pool that contains the prefab.")]
		[RequiredField]
		public FsmString poolName;
		
		[Tooltip("The score indicator prefab.")]
		[RequiredField]
		public Transform prefab;
		
		[Tooltip("Game session object.")]
		[RequiredField]
		public FsmObject session;
		
		[Tooltip("How many points will be displayed.")]
		[RequiredField]
		public FsmInt points;
		
		[Tooltip("Score multiplier.")]
		[RequiredField]
		public FsmInt multiplier;

		[Tooltip("The mask to be applied when displaying the score.")]
		[RequiredField]
		public string mask;

		[Tooltip("Game object whose position will be used to spawn the prefab.")]
		[RequiredField]
		public FsmOwnerDefault gameObject;
		
		private bool isInTimer;
		private float startTime;
		private float countingCounter;
		private float timer;
		
		public override void Reset ()
		{
			this.poolName = string.Empty;
			this.prefab = null;
			this.points = 1;
			this.mask = "+{0}";
			this.gameObject = null;
		}
		
		public override void OnEnter ()
		{
			// Resolves either the FSM owner or the game object set on the action. When the result
			// is null, nothing is shown but the action still finishes.
			GameObject owner = this.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (owner != null)
			{
				GameSession session = (GameSession)this.session.Value;
                // Each factor below 1 counts as 1. For example, 10 points with action multiplier
                // 0, session multiplier 3 and wave scoreMultiplier 2 gives 10 × 1 × 3 × 2 = 60.
                int score = this.points.Value * (this.multiplier.Value < 1 ? 1 : this.multiplier.Value) * (session.multiplier < 1 ? 1 : session.multiplier) * (session.wave.scoreMultiplier < 1 ? 1 : session.wave.scoreMultiplier);
				// The other factors are at least 1, so in practice only points of zero or less
				// skip the indicator.
				if (score > 0)
					this.spawner.Spawn(score, this.mask, owner.GetComponent<Transform>());
			}
			
			Finish ();
		}
	}
}

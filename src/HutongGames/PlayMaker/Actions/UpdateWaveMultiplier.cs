/*
 * Adds a configurable increment to the current wave's multiplier and finishes on entry. The
 * increment can be any float, so a negative value lowers the multiplier.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Adic;
using Belrorel.Framework.FSM;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Adds an increment to the multiplier of the current wave.
	/// </summary>
	[ActionCategory("GameSession")]
	[Tooltip("Updates wave multiplier.")]
	public class UpdateWaveMultiplier : InjectedFsmStateAction 
    {
		[RequiredField]
		[UIHint(UIHint.FsmObject)]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		[RequiredField]
		[Tooltip("Increment to add.")]
		public FsmFloat increment;
		
		public override void Reset ()
		{
			this.session = null;
			this.increment = null;
		}
		
		public override void OnEnter()
		{
            GameSession session = (GameSession)this.session.Value;
			
			// For example, a wave multiplier of 1.0 with an increment of 0.25 becomes 1.25. Each
			// entry into the state adds the increment again.
			session.wave.multiplier += this.increment.Value;
			
			Finish();
		}
	}
}

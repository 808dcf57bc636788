using Adic;
using HutongGames.PlayMaker;
using System;
using Belrorel.Framework.Behaviours.Cameras;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Behaviours.Modifiers;
using Belrorel.Framework.Behaviours.UI;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.ZombieDribble.Game.Behaviours.Controllers;
using Belrorel.ZombieDribble.Game.Services;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay.Executors
{
	/// <summary>
	/// Dash executor.
	/// </summary>
	[AddComponentMenu("Game/Gameplay/Dash Executor")]
	public class DashExecutor : AnimatorExecutor
	{
		#region Inspector
		/// <summary>
		/// Dash animator trigger name.
		/// </summary>
		[Tooltip("Dash animator trigger name.")]
		public string triggerName = "Dash";
		
		/// <summary>
		/// Amount of stamina required to execute a dash.
		/// </summary>
		[Tooltip("Amount of stamina required to execute a dash.")]
		[Range(0.01f, 1f)]
		public float staminaRequired = 0.33f;
		
		/// <summary>
		/// Minimum amount of stamina to authorize a dash.
		/// </summary>
		[Range(0.01f, 1f)]
		[Tooltip("Minimum amount of stamina to authorize a dash.")]
		public float minStamina = 0.05f;
		
		/// <summary>
		/// Stun duration (seconds).
		/// </summary>
		[Tooltip("Stun duration (seconds).")]
		public float stunDuration = 0.7f;
		
		/// <summary>
		/// FSM notification global variable name (bool).
		/// </summary>
		[Tooltip("FSM notification global variable name (bool).")]
		[Header("FSM notification")]
		public string fsmStunVariableName = "PlayerCauseStun";
		#endregion

		#region Injections
		/// <summary>
		/// The game session.
		/// </summary>
		[Inject]
		[HideInInspector]
		public GameSession gameSession;
		#endregion

		#region Attributes
		/// <summary>
		/// The FSM notification stun variable.
		/// </summary>
		private FsmBool fsmStunVariable;
		
		/// <summary>
		/// Indicates whether the dash has been executed.
		/// </summary>
		private bool executed;
		#endregion

		#region Behaviour methods
		/// <summary>
		/// Awake script context behaviour.
		/// </summary>
		protected override void Awake()
		{
			// Base setup must run first so that animator is ready for OnEnable.
			base.Awake();

			// The global bool is looked up once. It stays null if no global variable has that
			// name, and the stun methods check for that.
			if (fsmStunVariable == null)
			{
				fsmStunVariable = FsmVariables.GlobalVariables.GetFsmBool(fsmStunVariableName);
			}
		}
		
		/// <summary>
		/// OnEnable script context behaviour.
		/// </summary>
		protected void OnEnable()
		{
			// Clears a trigger left set when the component was disabled, so re-enabling does not
			// start a dash by itself.
			animator.ResetTrigger(triggerName);
		}
		#endregion

		#region Methods
		public override void Execute ()
		{
			// A second Execute before Cancel neither charges stamina again nor re-fires the
			// trigger.
			if (executed)
			{
				return;
			}

			executed = true;

			// Only minStamina is checked before this, so the cost may exceed what is left. For
			// example, 0.1 - 0.33 with the default values.
			gameSession.stamina -= staminaRequired;
			
			animator.SetTrigger(triggerName);
		}

		public override bool CanExecute ()
		{
			// While the latch is set this is always false, whatever the stamina.
			return
				!executed
				? base.CanExecute() && gameSession.stamina >= minStamina
				: false;
		}

		public override void Cancel ()
		{
			executed = false;

			animator.ResetTrigger(triggerName);
		}

		/// <summary>
		/// Raises the stun flag for stunDuration seconds. SetStunDisabled then clears it and
		/// releases the latch through Cancel.
		/// </summary>
		public void SetStunEnabled()
		{
			if (fsmStunVariable != null)
			{
				fsmStunVariable.Value = true;
			}

			// Invoke finds the method by name, so renaming SetStunDisabled breaks this call
			// silently.
			Invoke("SetStunDisabled", stunDuration);
		}

		public void SetStunDisabled()
		{
			// Drops any pending scheduled call, so a direct call here does not leave one that
			// would clear a later stun early.
			CancelInvoke("SetStunDisabled");

			if (fsmStunVariable != null)
			{
				fsmStunVariable.Value = false;
			}

			Cancel();
		}
		#endregion
	}
}

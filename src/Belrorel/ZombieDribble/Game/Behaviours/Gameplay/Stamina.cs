using System;
using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Util;
using Belrorel.ZombieDribble.Common.ValueObjects;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay
{
	/// <summary>
	/// Behaviour whose controll the stamina.
	/// </summary>
	[RequireComponent(typeof(Animator))]
	[AddComponentMenu("Game/Gameplay/Stamina")]
	public class Stamina : BaseBehaviour
	{
		#region Inspector
		/// <summary>
		/// Animation states in which is possible to charge stamina.
		/// </summary>
		[Tooltip("Animation states in which is possible to charge stamina.")]
		[Header("Charging")]
		public string[] chargeStates;
		
		/// <summary>
		/// Name of the float parameter that sets stamina value on the animator.
		/// </summary>
		[Header("Settings")]
		[Tooltip("Name of the float parameter that sets stamina value on the animator.")]
		public string staminaParameterName = "Stamina";
		
		/// <summary>
		/// Interval to decrease or increase stamina (seconds).
		/// </summary>
		[Tooltip("Interval to decrease or increase stamina (seconds).")]
		public float interval = 1f;
		
		/// <summary>
		/// Charge amount (percentage).
		/// </summary>
		[Tooltip("Charge amount (percentage).")]
		[Range(0.01f, 1f)]
		public float chargeAmount = 0.2f;
		
		/// <summary>
		/// The amount of stamina to loss when not on the charge states (percentage).
		/// </summary>
		[Tooltip("The amount of stamina to loss when not on the charge states (percentage).")]
		[Range(0.01f, 1f)]
		public float lossAmount = 0.05f;
		#endregion
		
		#region Injections
		/// <summary>
		/// The game session.
		/// </summary>
		[Inject, HideInInspector]
		public GameSession gameSession;
		#endregion

		#region Attributes
		/// <summary>
		/// The entity's animator.
		/// </summary>
		protected Animator animator;

		/// <summary>
		/// The state checker.
		/// </summary>
		protected AnimatorStateChecker stateChecker;

		/// <summary>
		/// The interval counter.
		/// </summary>
		protected float counter;
		#endregion
		
		#region Behaviour methods
		/// <summary>
		/// Awake script context behaviour.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			animator = GetComponent<Animator>();
			// The checker is built once from chargeStates. Later edits to that array are not
			// picked up.
			stateChecker = new AnimatorStateChecker(animator, chargeStates);
		}
		
		/// <summary>
		/// Update script context behaviour.
		/// </summary>
		protected void Update()
		{
			// Stamina is adjusted first, so the animator receives this frame's value.
			ChargeChecking();

			animator.SetFloat(staminaParameterName, gameSession.stamina);
		}
		#endregion

		#region Methods
		protected void ChargeChecking()
		{
			// Changes are applied in steps once per interval, not per frame. With interval 1, the
			// defaults give +0.2 per second in a charge state and -0.05 otherwise.
			counter += Time.deltaTime;

			if (counter >= interval)
			{
				// Charging has no upper bound here. Loss applies only above zero, but one step can
				// still pass zero, for example 0.03 - 0.05.
				if (stateChecker.IsOnAnyState())
				{
					gameSession.stamina += chargeAmount;
				}
				else if (gameSession.stamina > 0)
				{
					gameSession.stamina -= lossAmount;
				}
				
				// Resetting to 0 drops any overshoot. A 2.5 s frame with interval 1 counts as a
				// single step.
				counter = 0;	
			}
		}
		#endregion
	}
}

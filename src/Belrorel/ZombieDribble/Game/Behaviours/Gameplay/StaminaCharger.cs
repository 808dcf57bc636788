using System;
using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.ZombieDribble.Common.ValueObjects;
using UnityEngine;

namespace Belrorel.ZombieDribble.Game.Behaviours.Gameplay
{
	/// <summary>
	/// Behaviour for performing stamina recharging when interacting with a certain object.
	/// </summary>
	[RequireComponent(typeof(Collider))]
	[AddComponentMenu("Game/Gameplay/Stamina Charger")]
	public class StaminaCharger : BaseBehaviour
	{
		#region Inspector
		/// <summary>
		/// The amount to charge the stamina (0.1-1).
		/// </summary>
		[Tooltip("The amount to charge the stamina (0.1-1).")]
		[Range(0.1f, 1f)]
		public float charge = 1;

		/// <summary>
		/// FSM event to broadcast when the stamina is charged.
		/// </summary>
		[Tooltip("FSM event to broadcast when the stamina is charged.")]
		public string fsmEvent = "StaminaCharge";
		#endregion
		
		#region Injections
		/// <summary>
		/// The game session.
		/// </summary>
		[HideInInspector, Inject]
		public GameSession gameSession;
		#endregion

		#region Behaviour methods
		/// <summary>
		/// Charges on every entry of an object tagged "Player", so leaving and re-entering charges
		/// again.
		/// </summary>
		protected void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				gameSession.stamina += charge;
				// Broadcast reaches every active PlayMaker FSM, not just ones on this object.
				PlayMakerFSM.BroadcastEvent(fsmEvent);
			}
		}
		#endregion
	}
}

/*
 * Prepares the shared GameSession for play and sets its status to Playing. A fresh start takes its
 * coins from the injected GameConfiguration, uses this action's continue price and resets the
 * session statistics. A continue keeps the coins and raises the continue price instead. Both paths
 * refill the battery and push its length in seconds to an optional animator parameter.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Adic;
using Belrorel.Framework.FSM;
using Belrorel.Framework.Util;
using System;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Start the game session.
	/// </summary>
	[ActionCategory("GameSession")]
	[Tooltip("Starts the game session.")]
	public class StartGameSession : InjectedFsmStateAction 
	{
		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		[RequiredField]
		[Tooltip("The battery charge per session (seconds).")]
		public FsmInt battery;
		
		[RequiredField]
		[Tooltip("Price of the continue.")]
		public FsmInt continuePrice;
		
		[RequiredField]
		[Tooltip("Multiplier of the continue.")]
		public FsmFloat continueMultiplier;
		
		[RequiredField]
		[Tooltip("The battery animator.")]
		[CheckForComponent(typeof(Animator))]
		public FsmGameObject batteryAnimator;

		[RequiredField]
		[Tooltip("The battery animator parameter for the interval.")]
		public FsmString batteryAnimatorParameter;
		
		[Tooltip("Indicates whether it's a continue.")]
		public FsmBool continuing;

		// injected services	

		[Inject]
		public GameConfiguration configurations { get; set; }

		public override void Reset ()
		{
			this.session = null;
			this.battery = 60;
			this.continuePrice = 100;
			this.continueMultiplier = 1.5f;
			this.batteryAnimator = null;
			this.batteryAnimatorParameter = "Interval";
			this.continuing = false;
		}

		public override void OnEnter ()
		{
			GameSession session = (GameSession)this.session.Value;
			int battery = this.battery.Value;

			// The id is created only when empty, so a continue keeps the same session id.
			if (String.IsNullOrEmpty (session.sessionId))
				session.sessionId = HashUtils.CreateGUID();
			// The animator gets the battery length in seconds as a float parameter, for example
			// 60.
			if (this.batteryAnimator.Value != null)
				this.batteryAnimator.Value.GetComponent<Animator>().SetFloat(this.batteryAnimatorParameter.Value, (float)battery);

			// Continue path: stamina goes back to 1, the top of its 0–1 range, one restart is
			// counted and the high-score flag is cleared. The price grows by the multiplier with
			// truncation: 100 → 150 → 225 → 337 at 1.5.
			if (this.continuing.Value) {
				session.stamina = 1f;
				session.restarts += 1;
				session.hasAchievedHighScore = false;
				session.continuePrice = (int)(session.continuePrice * this.continueMultiplier.Value);
			} else {
				session.coins = this.configurations.attributes.coins;
				session.continuePrice = this.continuePrice.Value;
				session.ResetStatistics (); 
			}

			// The battery is refilled to full charge on both paths.
			session.batteryCharge = battery;
			session.batteryCurrent = session.batteryCharge;
			session.status = GameSession.GameStatus.Playing;
			Finish();
		}
	}
}

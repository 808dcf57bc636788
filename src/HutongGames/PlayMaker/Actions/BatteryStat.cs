/*
 * Drains the session's battery on a timer and mirrors the level in a UI fill image and on
 * animators, sending batteryEmpty once the level hits zero.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.Util;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Gameplay")]
	[Tooltip("Updates the battery stat.")]
	public class BatteryStat : FsmStateAction
	{
		[Tooltip("Game session object.")]
		[RequiredField]
		public FsmObject session;
		[Tooltip("Animators to set the current interval. Requires a parameter named Interval of type Float.")]
		public Animator[] animators;
		[RequiredField]
		[Tooltip("Interval animator parameter name.")]
		public FsmString animatorParameter;
		[Tooltip("Image to be scaled.")]
		[RequiredField]
		public Image image;
		[RequiredField]
		[Tooltip("The interval to decay the battery stat.")]
		public FsmFloat interval;
		[Tooltip("Indicates whether the interval should be evaluated in real time.")]
		public bool realTime;
		[Tooltip("Event dispatched when the battery is empty.")]
		public FsmEvent batteryEmpty;

		/// <summary>
		/// Created fresh in every OnEnter, so each state entry restarts the drain cadence.
		/// </summary>
		private Timer timer;

		public override void Reset()
		{
			session = null;
			animators = null;
			animatorParameter = "Interval";
			interval = 0.5f;
			realTime = false;
			batteryEmpty = null;
		}
		
		public override void OnEnter()
		{
			timer = new Timer(this.interval.Value, this.realTime);
			// Draws the image immediately so it is correct before the first tick.
			FillBatteryImage((GameSession)this.session.Value);
		}

		public override void OnUpdate()
		{
			if( timer.Tick() )
			{
				GameSession gameSession = (GameSession)this.session.Value;

				// The drain per tick equals the tick interval, e.g. a batteryCharge of 10 with an
				// interval of 0.5 empties after 20 ticks.
				gameSession.batteryCurrent -= this.interval.Value;

				if( gameSession.batteryCurrent <= 0 )
				{
					// Clamped so the fill and animator value never go negative; the image and
					// animators still update on this tick after the event is sent.
					gameSession.batteryCurrent = 0;
					base.Fsm.Event(batteryEmpty);
				}

				FillBatteryImage(gameSession);

				if(animators != null)
					for(int i = 0; i < animators.Length; i++)
						animators[i].SetFloat(this.animatorParameter.Value, gameSession.batteryCurrent);
			}
		}

		private void FillBatteryImage(GameSession gameSession)
		{
			// Fill is the current level over the full charge, e.g. 7.5 / 10 gives 0.75.
			image.fillAmount = gameSession.batteryCurrent / gameSession.batteryCharge;
		}
	}
}

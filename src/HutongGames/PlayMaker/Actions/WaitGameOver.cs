/*
 * Holds its state until a timer elapses and then fires finishEvent. The timer is advanced only
 * while the session status matches the gameOver flag. With gameOver set, it ticks only once the
 * status is no longer Playing. With gameOver cleared, it ticks only while the status is Playing.
 * The session and a new timer are captured on each entry.
 */
using UnityEngine;
using Adic;
using Belrorel.Framework.Util;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Delays a State from finishing by the specified time.
	/// NOTE: Other actions continue, but FINISHED can't happen before Time.
	/// </summary>
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip("Delays a State from finishing by the specified random time considering whether the game is over or not. NOTE: Other actions continue, but FINISHED can't happen before Time.")]
	public class WaitGameOver : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;
		
		[RequiredField]
		[Tooltip("The wait interval.")]
		public FsmFloat time;
		
		[Tooltip("Indicates whether the checking should occurs when the game is over or not.")]
		public bool gameOver;
		
		[Tooltip("Indicates whether the interval should be evaluated in real time.")]
		public bool realTime;
		
		[Tooltip("Event dispatched when the timer finished.")]
		public FsmEvent finishEvent;
		
		private Timer timer;
		private GameSession gameSession;
		
		public override void Reset()
		{
			this.session = null;
			this.time = 1f;
			this.gameOver = false;
			this.realTime = false;
			this.finishEvent = null;
		}
		
		public override void OnEnter()
		{
			this.gameSession = (GameSession)this.session.Value;
			// A new Timer is built on every entry, so re-entering the state starts the wait over.
			this.timer = new Timer(this.time.Value, this.realTime);
		}
		
		public override void OnUpdate()
		{
			// While the status does not match the flag, Tick is not called at all, so the finish
			// check is skipped on those frames.
			if ((this.gameOver && this.gameSession.status == GameSession.GameStatus.Playing) ||
			    (!this.gameOver && this.gameSession.status != GameSession.GameStatus.Playing))
				return;
			
			// check if it's time to finish
			if (this.timer.Tick())
			{
				// The event is sent before Finish, so a transition bound to finishEvent takes
				// priority over the state's FINISHED transition.
				Fsm.Event(this.finishEvent);
				Finish();
			}
		}
	}
}

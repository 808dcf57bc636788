/*
 * Sends one of four events matching the session's status, which EndGameSession writes, either once
 * on entry or on every frame while the state is active.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameSession")]
	[Tooltip("Checks the game status")]
	public class CheckGameStatus : InjectedFsmStateAction
	{
		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;
		[Tooltip("Event dispatched when the game over status is Playing.")]
		public FsmEvent isPlaying;
		[Tooltip("Event dispatched when the game over status is PlayerDead.")]
		public FsmEvent isPlayerDead;
		[Tooltip("Event dispatched when the game over status is BatteryEmpty.")]
		public FsmEvent isBatteryEmpty;
		[Tooltip("Event dispatched when the game over status is NotAchievedGoal.")]
		public FsmEvent isNotAchievedGoal;
		[Tooltip("Indicates whether the checking should occur every frame.")]
		public bool everyFrame = false;

		private GameSession gameSession;

		public override void Reset()
		{
			session = null;
			isPlaying = null;
			isPlayerDead = null;
			isBatteryEmpty = null;
			isNotAchievedGoal = null;
		}
		
		public override void OnEnter()
		{
			gameSession = (GameSession)session.Value;
			// Same once-or-every-frame pattern as CheckGameOver: with everyFrame set, nothing is
			// sent until the first OnUpdate.
			if(!everyFrame)
			{
				Check();
				Finish();
			}
		}

		public override void OnUpdate()
		{
			Check();
		}

		private void Check()
		{
			switch(gameSession.status)
			{
				// The default label shares the Playing case, so any status value outside the four
				// listed ones is reported as isPlaying.
				default:
				case GameSession.GameStatus.Playing:
					// In every-frame mode this event is sent on each frame the status stays the
					// same, not only when it changes.
					Fsm.Event(isPlaying);
					break;
				case GameSession.GameStatus.PlayerDead:
					Fsm.Event(isPlayerDead);
					break;
				case GameSession.GameStatus.BatteryEmpty:
					Fsm.Event(isBatteryEmpty);
					break;
				case GameSession.GameStatus.NotAchievedGoal:
					Fsm.Event(isNotAchievedGoal);
					break;
			}
		}
	}
}

/*
 * Treats any session status other than Playing as game over and sends isTrue or isFalse, once on
 * entry or on every frame.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Adic;
using Belrorel.Framework.FSM;
using Belrorel.Framework.Services.Abstractions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameSession")]
	[Tooltip("Checks whether the game is over.")]
	public class CheckGameOver : InjectedFsmStateAction
	{
		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;
		[Tooltip("Event dispatched when the game is over.")]
		public FsmEvent isTrue;
		[Tooltip("Event dispatched when the game is not over.")]
		public FsmEvent isFalse;
		[Tooltip("Indicates whether the checking should occur every frame.")]
		public bool everyFrame = false;

		private GameSession gameSession;

		public override void Reset()
		{
			session = null;
			isTrue = null;
			isFalse = null;
		}
		
		public override void OnEnter()
		{
			gameSession = (GameSession)session.Value;
			// When everyFrame is set, the first check waits for OnUpdate; otherwise the action
			// checks once and finishes.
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
			// PlayerDead, BatteryEmpty and NotAchievedGoal all count as game over here;
			// CheckGameStatus tells them apart.
			if(gameSession.status == GameSession.GameStatus.Playing)
				Fsm.Event(isFalse);
			else 
				Fsm.Event(isTrue);
		}
	}
}

/*
 * PlayMaker state action that branches on the session's high-score flag, which CheckHighScore and
 * EndGameSession set, without comparing any scores itself.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Game.Behaviours.Properties;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Scoring")]
	[Tooltip("Dispatches events indicating whether the user has achieved highscore on the session.")]
	public class AchievedHighScore : FsmStateAction
	{
		[Tooltip("Game session object.")]
		[RequiredField]
		public FsmObject session;
		[Tooltip("Event dispatched when the current user score is a high score.")]
		public FsmEvent isTrue;
		[Tooltip("Event dispatched when the current user score is not a high score.")]
		public FsmEvent isFalse;

		public override void Reset()
		{
			session = null;
			isTrue = null;
			isFalse = null;
		}
		
		public override void OnEnter()
		{
			// The cast assumes the FSM variable holds a GameSession; the flag is read once on
			// entry, and exactly one of isTrue or isFalse is sent.
			GameSession gameSession = (GameSession)session.Value;
			
			if( gameSession.hasAchievedHighScore )
			{
				Fsm.Event(isTrue);
			}
			else
			{
				Fsm.Event(isFalse);
			}
		}
	}
}

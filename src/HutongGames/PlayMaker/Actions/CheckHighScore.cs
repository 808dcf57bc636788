/*
 * Compares the session score against the saved highscore in the injected configuration and flags
 * the session when that score is beaten.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;
using Adic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Scoring")]
	[Tooltip("Dispatches events by comparing the current user's score to the highscores.")]
	public class CheckHighScore : InjectedFsmStateAction
	{
		[Tooltip("Game session object.")]
		[RequiredField]
		public FsmObject session;
		[Tooltip("Only dispatch a is high score event if on the first time the high score is earned.")]
		public bool onlyWhenEarned = false;
		[Tooltip("Event dispatched when the current user score is a high score.")]
		public FsmEvent isHighScore;
		[Tooltip("Event dispatched when the current user score is not a high score.")]
		public FsmEvent notHighScore;

		[Inject]
		public GameConfiguration configurations{get;set;}

		public override void Reset()
		{
			session = null;
			onlyWhenEarned = false;
			isHighScore = null;
			notHighScore = null;
		}
			
		public override void OnEnter()
		{
			GameSession gameSession = (GameSession)session.Value;

			// A zero score never counts, and with onlyWhenEarned an already-flagged session is
			// reported as notHighScore, so the high-score event fires only once.
			if(gameSession.score == 0 || (onlyWhenEarned && gameSession.hasAchievedHighScore))
			{
				Fsm.Event(notHighScore);
				return;
			}

			// Strictly greater: tying the stored highscore, e.g. 500 against 500, is not a high
			// score. The stored value itself is not updated here; EndGameSession does that.
			if(gameSession.score > configurations.highscore)
			{
				gameSession.hasAchievedHighScore = true;
				Fsm.Event(isHighScore);
			}
			else
			{
				Fsm.Event(notHighScore);
			}
		}
	}
}

/*
 * Decides whether the current wave's dribble and freestyle goals are met, either once on entry or
 * every frame, optionally firing achieved only the first time and optionally clearing the wave
 * counters after each check.
 */
using UnityEngine;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;
using Adic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameSession")]
	[Tooltip("Checks whether wave goals have been achieved.")]
	public class CheckDayGoal : InjectedFsmStateAction
	{
		[RequiredField]
		[Tooltip("Game session object.")]
		public FsmObject session;
		[Tooltip("Event dispatched when the wave goal is effectivelly achieved.")]
		public FsmEvent achieved;
		[Tooltip("Event dispatched when the wave goal is not achieved.")]
		public FsmEvent notAchieved;
		[Tooltip("Indicates whether the current quantity of dribbles of the session should be reset after checking.")]
		public bool resetAfterChecking;
		[Tooltip("Indicates whether the achieved event should be dispatched on the first time the user achieves the goal.")]
		public bool onlyAchieveOnFirstTime;
		[Tooltip("Indicates whether the checking should occur every frame.")]
		public bool everyFrame;

		private GameSession gameSession;

		public override void Reset()
		{
			session = null;
			achieved = null;
			notAchieved = null;
			onlyAchieveOnFirstTime = false;
			resetAfterChecking = false;
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			gameSession = (GameSession)session.Value;
			// With everyFrame off, one check runs here and Finish stops PlayMaker from calling
			// OnUpdate; with it on, checking starts on the next OnUpdate.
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
			// Both counts must reach their goals; meeting only one sends notAchieved.
			if(gameSession.wave.dribbles >= gameSession.wave.dribbleGoal
				&& gameSession.wave.freestyles >= gameSession.wave.freestyleGoal)
			{
				// Once hasAchievedGoal is set, later checks with onlyAchieveOnFirstTime send
				// notAchieved even though the goals are still met.
				if(onlyAchieveOnFirstTime && gameSession.wave.hasAchievedGoal)
				{
					Fsm.Event(notAchieved);
				} 
				else 
				{
					Fsm.Event(achieved);
					gameSession.wave.hasAchievedGoal = true;
				}
			} 
			else 
			{
				Fsm.Event(notAchieved);
			}

			if(resetAfterChecking) 
			{
				// Runs after the event regardless of outcome and also clears hasAchievedGoal, so
				// the next check starts from a fresh count.
				gameSession.wave.dribbles = 0;
				gameSession.wave.freestyles = 0;
				gameSession.wave.hasAchievedGoal = false;
			}
		}
	}
}

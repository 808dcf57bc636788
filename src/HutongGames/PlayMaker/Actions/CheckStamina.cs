/*
 * Splits on whether the session's stamina is above a threshold, sending isGreater or isLesser once
 * on entry.
 */
using HutongGames.PlayMaker;
using Belrorel.ZombieDribble.Common.ValueObjects;
using Belrorel.Framework.FSM;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameSession")]
	[Tooltip("Checks whether the is above or below a given threshold.")]
	public class CheckStamina : InjectedFsmStateAction
	{
		[Tooltip("Game session object.")]
		[RequiredField]
		public FsmObject session;
		[Tooltip("Threshold to compare the stamina to.")]
		[RequiredField]
		public FsmFloat threshold;
		[Tooltip("Event dispatched when the value is greater than the threshold.")]
		public FsmEvent isGreater;
		[Tooltip("Event dispatched when the value is lesser than the threshold.")]
		public FsmEvent isLesser;

		public override void Reset()
		{
			session = null;
			threshold = 0.5f;
			isGreater = null;
			isLesser = null;
		}
			
		public override void OnEnter()
		{
			GameSession gameSession = (GameSession)session.Value;

			// The comparison is strict, so a stamina equal to the threshold, e.g. 0.5 against the
			// default 0.5, goes to isLesser.
			if(gameSession.stamina > threshold.Value)
			{
				Fsm.Event(isGreater);
			}
			else
			{
				Fsm.Event(isLesser);
			}
		}
	}
}
